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
        private const int RequestID = 2;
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

        public string getEncodedURL(int requestID, int workflowID, int workflowType, int applicationNo)
        {
            return _dataService.getURLForRequest(requestID, workflowID, workflowType,applicationNo).Result;
        }

        public EmployeeIncomingRequestsViewModel() : base(false)
        {
            // The total is read once, before Items exists, and is not refreshed, so OnCanLoadMore
            // compares against this starting count.
            _TotalValue = _dataService.incomingRequestsNo(AppSettings.UserID, RequestID, "incoming").Result;
            Items = new InfiniteScrollCollection<Requests>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    // The page index is zero-based and comes from the number of items already
                    // loaded. For example, 20 items with a PageSize of 10 gives page 2. This holds
                    // only while every page but the last comes back full.
                    var page = Items.Count / PageSize;
                    var items = await _dataService.incomingRequests(AppSettings.UserID,RequestID, page, PageSize, "incoming");
                    IsBusy = false;
                    return items;
                },
                OnCanLoadMore = () =>
                {
                    // Loading stops once the loaded count reaches the starting total, and it never
                    // starts when that total is 0.
                    return Items.Count < _TotalValue;
                }
            };

            // The first page (page 0) is loaded here, outside OnLoadMore. Later pages then
            // continue from Items.Count.
            DownloadDataAsync();
        }

        async Task DownloadDataAsync()
        {
            var items = await _dataService.incomingRequests(AppSettings.UserID,RequestID, 0, PageSize, "incoming");
            Items.AddRange(items);
        }
    }


    /// <summary>
    /// Same paging as EmployeeIncomingRequestsViewModel, but keyed by employeeNo with "request"
    /// instead of UserID with "incoming".
    /// </summary>
    public class EmployeeRequestsViewModel : ObservableObject
    {
        private bool _isBusy;
        private const int PageSize = 10;
        private const int RequestID = 2;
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

        public string getEncodedURL(int requestID,int workflowID,int workflowType,int applicationNo)
        {
            return _dataService.getURLForRequest(requestID, workflowID, workflowType,applicationNo).Result;
        }

        public EmployeeRequestsViewModel() : base(false)
        {
            _TotalValue = _dataService.incomingRequestsNo(AppSettings.employeeNo, RequestID,"request").Result;
            Items = new InfiniteScrollCollection<Requests>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    var page = Items.Count / PageSize;
                    var items = await _dataService.incomingRequests(AppSettings.employeeNo, RequestID, page, PageSize,"request");
                    IsBusy = false;
                    return items;
                },
                OnCanLoadMore = () =>
                {
                    return Items.Count < _TotalValue;
                }
            };

            DownloadDataAsync();
        }

        async Task DownloadDataAsync()
        {
            var items = await _dataService.incomingRequests(AppSettings.employeeNo, RequestID, 0, PageSize,"request");
            Items.AddRange(items);
        }
    }
}
