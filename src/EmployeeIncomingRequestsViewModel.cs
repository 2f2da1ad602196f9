/*
 * Two paged lists of workflow requests for an infinite-scroll view.
 * EmployeeIncomingRequestsViewModel queries DataService with the stored user ID and the "incoming"
 * kind, and EmployeeRequestsViewModel uses the stored employee number and the "request" kind; both
 * use status 2 and pages of ten. Each constructor sets up the collection's load callbacks, then
 * starts a download of the total count and page 0. Scrolling then calls OnLoadMore while
 * OnCanLoadMore holds, with IsBusy raised around each load. getEncodedURL passes a request's
 * identifiers to DataService for its URL.
 */
using System.Threading.Tasks;
using Xamarin.Forms.Extended;
using System.Collections.Generic;
using System.Linq;
using System;
using Xamarin.Forms;

namespace LanleRa
{
    public class EmployeeIncomingRequestsViewModel : ObservableObject
    {
        private bool _isBusy;
        private const int PageSize = 10;
        private const int SelectedStatus = 2;
        int _TotalValue;

        readonly DataService _dataService = new DataService();

        /// <summary>
        /// DownloadDataAsync fills this with page 0, and after that the collection adds whatever
        /// OnLoadMore returns.
        /// </summary>
        public InfiniteScrollCollection<Requests> Items { get; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public int TotalValue
        {
            get { return _TotalValue; }
            set { SetProperty(ref _TotalValue, value); }
        }

        public Task<string> getEncodedURL(int requestID, int workflowID, int workflowType, int applicationNo)
        {
            return _dataService.getURLForRequest(requestID, workflowID, workflowType,applicationNo);
        }

        public EmployeeIncomingRequestsViewModel() : base(false)
        {
            Items = new InfiniteScrollCollection<Requests>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // The zero-based page comes from the count already held: with 20 items
                        // loaded, this asks for page 2, the third block of ten.
                        var page = Items.Count / PageSize;
                        return await _dataService.incomingRequests(AppSettings.UserID,SelectedStatus, page, PageSize, "incoming");
                    }
                    catch (Exception)
                    {
                        // A failed load shows an alert and returns an empty list, so nothing is
                        // added. The finally block then clears IsBusy on both paths.
                        await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
                        return new List<Requests>();
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                },
                OnCanLoadMore = () =>
                {
                    // Reads the field set by DownloadDataAsync: with a total of 23, loading
                    // continues at 20 items and stops at 23. While the total is still 0, before
                    // the download ends or after it fails, no load is offered.
                    return Items.Count < _TotalValue;
                }
            };

            // The total and the first page (page 0) are loaded here, outside OnLoadMore. Later
            // pages then continue from Items.Count.
            DownloadDataAsync();
        }

        /// <summary>
        /// The total is read once, before the first page, and is not refreshed, so OnCanLoadMore
        /// compares against this starting count. A failed call is reported, not dropped.
        /// </summary>
        async Task DownloadDataAsync()
        {
            try
            {
                TotalValue = await _dataService.incomingRequestsNo(AppSettings.UserID, SelectedStatus, "incoming");
                var items = await _dataService.incomingRequests(AppSettings.UserID,SelectedStatus, 0, PageSize, "incoming");
                Items.AddRange(items);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
        }
    }


    public class EmployeeRequestsViewModel : ObservableObject
    {
        private bool _isBusy;
        private const int PageSize = 10;
        private const int SelectedStatus = 2;
        int _TotalValue;

        readonly DataService _dataService = new DataService();

        public InfiniteScrollCollection<Requests> Items { get; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        public int TotalValue
        {
            get { return _TotalValue; }
            set { SetProperty(ref _TotalValue, value); }
        }

        public Task<string> getEncodedURL(int requestID,int workflowID,int workflowType,int applicationNo)
        {
            return _dataService.getURLForRequest(requestID, workflowID, workflowType,applicationNo);
        }

        public EmployeeRequestsViewModel() : base(false)
        {
            Items = new InfiniteScrollCollection<Requests>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // Uses the same paging as the incoming list, but keyed by
                        // AppSettings.employeeNo and the "request" kind, both here and in
                        // DownloadDataAsync.
                        var page = Items.Count / PageSize;
                        return await _dataService.incomingRequests(AppSettings.employeeNo, SelectedStatus, page, PageSize,"request");
                    }
                    catch (Exception)
                    {
                        await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
                        return new List<Requests>();
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                },
                OnCanLoadMore = () =>
                {
                    return Items.Count < _TotalValue;
                }
            };

            // Started without awaiting, as in the incoming list; its errors are caught and
            // reported inside it.
            DownloadDataAsync();
        }

        async Task DownloadDataAsync()
        {
            try
            {
                TotalValue = await _dataService.incomingRequestsNo(AppSettings.employeeNo, SelectedStatus,"request");
                var items = await _dataService.incomingRequests(AppSettings.employeeNo, SelectedStatus, 0, PageSize,"request");
                Items.AddRange(items);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
        }
    }
}
