using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// One main menu entry: its caption, the page type it opens, its image and icon, and how the
    /// page is shown.
    /// </summary>
    public class InitializeMainMenuItems
    {
        private readonly bool _isModal;
        private readonly bool _needsNavigationPage;
        private readonly bool _hideNavigationBar;

        public InitializeMainMenuItems(string name, Type pageType, string backgroundImage, string icon, bool isModal, bool needsNavigationPage, bool hideNavigationBar)
        {
            Name = name;
            PageType = pageType;
            BackgroundImage = backgroundImage;
            Icon = icon;
            _isModal = isModal;
            _needsNavigationPage = needsNavigationPage;
            _hideNavigationBar = hideNavigationBar;
        }

        public string Name { get; }

        public Type PageType { get; }

        public string BackgroundImage { get; }

        public string Icon { get; }

        /// <summary>
        /// Creates the entry's page and pushes it on the navigation it is given.
        /// </summary>
        public async Task NavigateToSample(INavigation navigation)
        {
            var page = (Page)Activator.CreateInstance(PageType);
            NavigationPage.SetHasNavigationBar(page, !_hideNavigationBar);
            if (_isModal)
            {
                await navigation.PushModalAsync(_needsNavigationPage ? new NavigationPage(page) : page);
            }
            else
            {
                await navigation.PushAsync(page);
            }
        }
    }
}
