/*
 * Builds a single tab item's visual tree in code and looks up the styles and converters it needs
 * by key. FindStaticResource is called for every style and converter during construction, so each
 * key must exist in this dictionary or in the application's resources before CreateTabItemView
 * runs. The returned grid holds no data of its own. Its images, labels and indicator bind to
 * IsSelected, Icon, IconSelected, IconText and Text on whatever binding context the view gets. A
 * change in selection therefore swaps the icons and restyles the text and indicator through those
 * bindings.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public partial class TabControlAndroidResources : ResourceDictionary
    {
        /// <summary>
        /// Looks in this dictionary first, so a local entry hides an application entry with the
        /// same key. An unknown key throws instead of returning null, so a missing resource fails
        /// while the view is being built rather than leaving a control unstyled.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        private View CreateTabItemView()
        {
            var root = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // These attached row and column values only take effect once the grid is placed inside
            // a parent Grid.
            Grid.SetRow(root, 0);
            Grid.SetColumn(root, 0);
            root.Style = (Style)FindStaticResource("TabItemStyle");
            // Row 0 takes the remaining height for icon and text, and row 1 sizes itself to the
            // indicator below them.
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var content = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 0
            };
            Grid.SetRow(content, 0);
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // When this container is hidden, both images inside it are hidden too, whatever
            // IsSelected is.
            var iconContainer = new Grid();
            iconContainer.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Icon", converter: (IValueConverter)FindStaticResource("IsNotNullConverter")));

            // The two images share one cell and use opposite conditions on IsSelected, so only one
            // shows: with IsSelected true, this Icon image is hidden and the IconSelected image is
            // visible.
            var defaultIcon = new Image();
            Grid.SetRow(defaultIcon, 0);
            Grid.SetColumn(defaultIcon, 0);
            defaultIcon.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("InvertBoolConverter")));
            defaultIcon.Style = (Style)FindStaticResource("TabItemIconImageDefaultStateStyle");
            defaultIcon.SetBinding(Image.SourceProperty, new Binding("Icon"));
            iconContainer.Children.Add(defaultIcon);

            var activeIcon = new Image();
            Grid.SetRow(activeIcon, 0);
            Grid.SetColumn(activeIcon, 0);
            activeIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
            activeIcon.Style = (Style)FindStaticResource("TabItemIconImageActiveStateStyle");
            activeIcon.SetBinding(Image.SourceProperty, new Binding("IconSelected"));
            iconContainer.Children.Add(activeIcon);

            content.Children.Add(iconContainer);

            // This label uses the same content row as the icon container, so when both Icon and
            // IconText are set they overlap in one cell.
            var iconText = new Label();
            Grid.SetRow(iconText, 0);
            Grid.SetColumn(iconText, 0);
            iconText.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IconText", converter: (IValueConverter)FindStaticResource("IsNotNullConverter")));
            iconText.SetBinding(Label.TextProperty, new Binding("IconText"));
            iconText.SetBinding(VisualElement.StyleProperty,
                new Binding("IsSelected", BindingMode.OneWay, (IValueConverter)FindStaticResource("TabItemIconTextStateStyleConverter")));
            content.Children.Add(iconText);

            var text = new Label();
            Grid.SetRow(text, 1);
            Grid.SetColumn(text, 0);
            text.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Text", converter: (IValueConverter)FindStaticResource("IsNotStringEmptyConverter")));
            text.SetBinding(VisualElement.StyleProperty,
                new Binding("IsSelected", BindingMode.OneWay, (IValueConverter)FindStaticResource("TabItemTextStateStyleConverter")));
            text.SetBinding(Label.TextProperty, new Binding("Text"));
            content.Children.Add(text);

            root.Children.Add(content);

            // No size is set here, so the indicator's look comes entirely from the Style the
            // converter returns for IsSelected. End keeps it at the bottom of the Auto row.
            var indicator = new BoxView
            {
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(indicator, 1);
            indicator.SetBinding(VisualElement.StyleProperty,
                new Binding("IsSelected", BindingMode.OneWay, (IValueConverter)FindStaticResource("TabItemIndicatorStateStyleConverter")));
            indicator.Margin = new Thickness(0);
            root.Children.Add(indicator);

            return root;
        }
    }
}
