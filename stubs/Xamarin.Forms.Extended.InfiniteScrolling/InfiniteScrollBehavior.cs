// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling's InfiniteScrollBehavior: loads more items when a list shows its last one.
using System.Collections;

namespace Xamarin.Forms.Extended
{
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty = BindableProperty.Create(
            nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.OneWayToSource);

        private ListView _listView;

        /// <summary>
        /// True while the list loads more items; reported to what it is bound to.
        /// </summary>
        public bool IsLoadingMore
        {
            get { return (bool)GetValue(IsLoadingMoreProperty); }
            private set { SetValue(IsLoadingMoreProperty, value); }
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _listView = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListViewBindingContextChanged;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            bindable.BindingContextChanged -= OnListViewBindingContextChanged;
            BindingContext = null;
            _listView = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnListViewBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = _listView?.BindingContext;
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Here only the last item of an IInfiniteScrollLoader list starts a load; the library
            // also lets an IInfiniteScrollDetector list decide.
            if (IsLoadingMore || !(_listView?.ItemsSource is IList items) || !(items is IInfiniteScrollLoader loader)
                || items.Count == 0 || !Equals(items[items.Count - 1], e.Item) || !loader.CanLoadMore)
            {
                return;
            }
            IsLoadingMore = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
