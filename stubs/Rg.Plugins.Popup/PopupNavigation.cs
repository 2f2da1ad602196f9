// Stand-in for Rg.Plugins.Popup's PopupNavigation: the stack of popups shown above the app's pages.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        private PopupNavigation()
        {
        }

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// The popups shown, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => _popupStack.AsReadOnly();

        /// <summary>
        /// Raised after a popup is pushed or popped.
        /// </summary>
        public event EventHandler PopupStackChanged;

        /// <summary>
        /// Animate is ignored and the returned task is already done; Rg.Plugins.Popup plays the
        /// page's animation before finishing.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (_popupStack.Contains(page))
            {
                throw new InvalidOperationException("The page has been pushed already.");
            }
            page.Parent = Application.Current;
            _popupStack.Add(page);
            page.SendAppearing();
            PopupStackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup page is shown.");
            }
            var page = _popupStack[_popupStack.Count - 1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            PopupStackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }
}
