using System;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the attendance request: the employee punches in or out at the current date and time
    /// with a remark.
    /// </summary>
    public class AttendanceRequestViewModel : ObservableObject
    {
        #region Private Instances
        /// <summary>
        /// TrxType of each punch.
        /// </summary>
        private const int CheckInType = 1;
        private const int CheckOutType = 2;

        private bool _IsBusy;

        private bool _IsNotValid;

        private string _ValidationMessage;

        private DateTime _TrxDate;

        private TimeSpan _TrxTime;

        private string _Remarks;

        private string _ReturnToRootPage;

        private string _ReturnToRequestPage;

        private DataService _service;

        #endregion
        #region Methodes
        public ICommand CheckInCommand { get; private set; }

        public ICommand CheckOutCommand { get; private set; }

        #endregion
        #region Properties

        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
        }

        public bool IsNotValid
        {
            get => _IsNotValid;
            set => SetProperty(ref _IsNotValid, value);
        }

        public string ValidationMessage
        {
            get => _ValidationMessage;
            set => SetProperty(ref _ValidationMessage, value);
        }

        public DateTime TrxDate
        {
            get => _TrxDate;
            set => SetProperty(ref _TrxDate, value);
        }

        public TimeSpan TrxTime
        {
            get => _TrxTime;
            set => SetProperty(ref _TrxTime, value);
        }

        public string Remarks
        {
            get => _Remarks;
            set => SetProperty(ref _Remarks, value);
        }

        /// <summary>
        /// Starts as False, which the page's hidden entry swallows; True sends the page back.
        /// </summary>
        public string ReturnToRootPage
        {
            get => _ReturnToRootPage;
            set => SetProperty(ref _ReturnToRootPage, value);
        }

        public string ReturnToRequestPage
        {
            get => _ReturnToRequestPage;
            set => SetProperty(ref _ReturnToRequestPage, value);
        }

        #endregion

        public AttendanceRequestViewModel() : base(true)
        {
            _service = new DataService();
            IsBusy = false;
            IsNotValid = false;
            ReturnToRootPage = bool.FalseString;
            ReturnToRequestPage = bool.FalseString;
            TrxDate = DateTime.Today;
            TrxTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            CheckInCommand = new Command(() => SendRequest(CheckInType));
            CheckOutCommand = new Command(() => SendRequest(CheckOutType));
        }

        /// <summary>
        /// Sends one punch of the given type, stamped with the time it is sent (the page shows
        /// that time). The service answers blank once the punch is stored, and only then does the page
        /// leave.
        /// </summary>
        private async void SendRequest(int trxType)
        {
            if (string.IsNullOrWhiteSpace(Remarks))
            {
                ValidationMessage = AppResources.ValidationRemarks;
                IsNotValid = true;
                return;
            }
            IsNotValid = false;

            try
            {
                IsBusy = true;
                DateTime now = DateTime.Now;
                TrxDate = now.Date;
                TrxTime = new TimeSpan(now.Hour, now.Minute, 0);
                var attendanceRequest = new TrxAttendance
                {
                    EmployeeNo = AppSettings.employeeNo,
                    TrxDate = TrxDate,
                    TrxTime = TrxDate + TrxTime,
                    TrxType = trxType,
                    Remarks = Remarks,
                    EnteredBy = AppSettings.UserID.ToString()
                };
                var result = await _service.InsertAttendanceRequest(attendanceRequest);
                IsBusy = false;

                if (string.IsNullOrWhiteSpace(result))
                {
                    await Application.Current.MainPage.DisplayAlert("Message", AppResources.StringRequestSent, "OK");
                    ReturnToRootPage = bool.TrueString;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Input Error", result, "OK");
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Input Error", AppResources.SomethingWentWrong, "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
