// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling's InfiniteScrollCollection: a list that loads its next items through callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    internal interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool IsLoadingMore { get; private set; }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                Add(item);
            }
        }

        bool IInfiniteScrollLoader.CanLoadMore => !IsLoadingMore && OnLoadMore != null && (OnCanLoadMore == null || OnCanLoadMore());

        /// <summary>
        /// Adds the items OnLoadMore hands back, when OnCanLoadMore allows it (no OnCanLoadMore allows it)
        /// and no load is running.
        /// </summary>
        public async Task LoadMoreAsync()
        {
            if (!((IInfiniteScrollLoader)this).CanLoadMore)
            {
                return;
            }
            IsLoadingMore = true;
            try
            {
                AddRange(await OnLoadMore());
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
