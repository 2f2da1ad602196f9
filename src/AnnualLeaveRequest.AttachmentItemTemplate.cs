/*
 * Builds the list cell for each attachment on the leave request page in code: a row with the bound
 * file name above a grid of View, Delete and Recover buttons. Every button passes its row's item
 * as the command parameter and raises a handler on the page held in root, so root must be set
 * before LoadDataTemplate runs. Delete and Recover share column 2, and their visibility both
 * depend on IsDeleted, with Delete's going through InverseBooleanConverter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
	public partial class AnnualLeaveRequest : ContentPage
	{
		private sealed partial class AttachmentItemTemplate
		{
			internal AnnualLeaveRequest root;

			internal object LoadDataTemplate()
			{
				var fileNameLabel = new Label();
				Grid.SetColumn(fileNameLabel, 0);
				fileNameLabel.VerticalTextAlignment = TextAlignment.Center;
				fileNameLabel.HeightRequest = 35;
				fileNameLabel.SetBinding(Label.TextProperty, "FileName");

				var fileNameLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
				fileNameLayout.Children.Add(fileNameLabel);

				var itemLayout = new StackLayout
				{
					Padding = new Thickness(0),
					Spacing = 5,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				itemLayout.Children.Add(fileNameLayout);

				var buttonGrid = new Grid
				{
					Padding = new Thickness(0),
					Margin = new Thickness(0, 0, 0, 5)
				};
				// Star widths split the grid 2:1:1, so 400 units gives 200, 100 and 100; column 0
				// holds nothing and keeps the buttons at the right.
				buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
				buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var viewButton = CreateActionButton(1, "PrimaryActionButtonStyleNoRadius", "View", root.ViewAttachment_Clicked);
				buttonGrid.Children.Add(viewButton);

				var deleteButton = CreateActionButton(2, "DeleteButtonStyleNoRadius", "Delete", root.DeleteAttachment_Clicked);
				deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDeleted", converter: new InverseBooleanConverter()));
				buttonGrid.Children.Add(deleteButton);

				var recoverButton = CreateActionButton(2, "SaveButtonStyleNoRadius", "Recover", root.RecoverAttachment_Clicked);
				recoverButton.SetBinding(VisualElement.IsVisibleProperty, "IsDeleted");
				buttonGrid.Children.Add(recoverButton);

				itemLayout.Children.Add(buttonGrid);

				var cell = new ViewCell();
				cell.View = itemLayout;
				return cell;
			}

			private UXDivers.Artina.Shared.Button CreateActionButton(int column, string styleKey, string textKey, System.EventHandler clicked)
			{
				var button = new UXDivers.Artina.Shared.Button();
				Grid.SetColumn(button, column);
				button.Style = FindStyle(styleKey);
				button.SetBinding(Xamarin.Forms.Button.TextProperty, Translate(textKey));
				button.CornerRadius = 0;
				button.HorizontalOptions = LayoutOptions.End;
				button.VerticalOptions = LayoutOptions.End;
				button.HeightRequest = 35;
				button.WidthRequest = 90;
				button.TextColor = Color.White;
				// Binding to "." makes the parameter the whole bound attachment item, so a shared
				// handler can tell which row was clicked.
				button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
				button.Clicked += clicked;
				return button;
			}

			private Style FindStyle(string key)
			{
				object value;
				// Page resources are searched before application resources, so a page-level style
				// wins; with neither found, null is returned. A key that maps to a non-Style value
				// makes the cast throw.
				if (root.Resources != null && root.Resources.TryGetValue(key, out value))
				{
					return (Style)value;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return (Style)value;
				}
				return null;
			}

			private static BindingBase Translate(string key)
			{
				var extension = new UXDivers.Artina.Shared.TranslateExtension { Key = key };
				// The extension is called with a null service provider, and the binding it yields
				// becomes the button's translated Text.
				return ((IMarkupExtension<Binding>)extension).ProvideValue(null);
			}
		}
	}
}
