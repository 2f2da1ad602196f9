/*
 * Builds each row of the attachment list in code: a file name label above a three-column grid
 * holding View, Delete and Recover buttons. AttachmentItemTemplate hands row creation back to the
 * owning page. The page's CreateAttachmentCell uses CreateAttachmentButton for shared button
 * setup, and that method uses FindStaticResource to look up styles. Delete and Recover share
 * column 2, and bindings on the row item's IsDeleted flag show Delete for items that are not
 * deleted and Recover for deleted ones. Each button passes its row item to the page's click
 * handlers.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public partial class OfficialDutyRequest : ContentPage
    {
        /// <summary>
        /// Template loader of the attachment list; each row is built by CreateAttachmentCell.
        /// </summary>
        private sealed class AttachmentItemTemplate
        {
            /// <summary>
            /// The page that builds the rows; LoadDataTemplate depends on this being set before it
            /// is called.
            /// </summary>
            public OfficialDutyRequest root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                // Each call returns a new ViewCell, so rows never share view instances.
                return root.CreateAttachmentCell();
            }
        }

        private ViewCell CreateAttachmentCell()
        {
            var fileNameLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 35d
            };
            Grid.SetColumn(fileNameLabel, 0);
            fileNameLabel.SetBinding(Label.TextProperty, "FileName");

            var fileNameLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            fileNameLayout.Children.Add(fileNameLabel);

            var buttonsGrid = new Grid
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 0d, 0d, 5d)
            };
            // Widths 2*:1*:1* leave column 0 as a spacer and give each button column a quarter of
            // the width; a 400-unit row gives 200, 100 and 100.
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

            var viewButton = CreateAttachmentButton("PrimaryActionButtonStyleNoRadius", "View", 1);
            viewButton.Clicked += ViewAttachment_Clicked;
            buttonsGrid.Children.Add(viewButton);

            var deleteButton = CreateAttachmentButton("DeleteButtonStyleNoRadius", "Delete", 2);
            // The converter returns true for false or any non-bool value, so Delete shows unless
            // IsDeleted is true.
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDeleted", converter: new InverseBooleanConverter()));
            deleteButton.Clicked += DeleteAttachment_Clicked;
            buttonsGrid.Children.Add(deleteButton);

            var recoverButton = CreateAttachmentButton("SaveButtonStyleNoRadius", "Recover", 2);
            recoverButton.SetBinding(VisualElement.IsVisibleProperty, "IsDeleted");
            recoverButton.Clicked += RecoverAttachment_Clicked;
            buttonsGrid.Children.Add(recoverButton);

            var cellLayout = new StackLayout
            {
                Padding = new Thickness(0d),
                Spacing = 5d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cellLayout.Children.Add(fileNameLayout);
            cellLayout.Children.Add(buttonsGrid);

            return new ViewCell { View = cellLayout };
        }

        private UXDivers.Artina.Shared.Button CreateAttachmentButton(string styleKey, string textKey, int column)
        {
            var button = new UXDivers.Artina.Shared.Button();
            Grid.SetColumn(button, column);
            button.Style = (Style)FindStaticResource(styleKey);
            // The translate extension is asked for a Binding with no service provider, so the
            // button text comes from the translation for the key rather than a fixed string.
            var text = ((IMarkupExtension<Binding>)new UXDivers.Artina.Shared.TranslateExtension { Key = textKey }).ProvideValue(null);
            button.SetBinding(Xamarin.Forms.Button.TextProperty, text);
            button.CornerRadius = 0;
            button.HorizontalOptions = LayoutOptions.End;
            button.VerticalOptions = LayoutOptions.End;
            button.HeightRequest = 35d;
            button.WidthRequest = 90d;
            button.TextColor = Color.White;
            // The "." path binds the parameter to the row's own binding context, the attachment
            // item, so the click handlers can tell which row was tapped.
            button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
            return button;
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page-level style wins. The application
            // dictionary's indexer throws KeyNotFoundException when the key is in neither
            // dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }

    public sealed class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns false only for a boolean true; false, null and non-bool values all give
            // true.
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Applies the same inversion, so a two-way binding converts back to the original
            // value.
            return !(value is bool flag && flag);
        }
    }
}
