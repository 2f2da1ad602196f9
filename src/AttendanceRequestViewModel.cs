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
    public class AttendanceRequestViewModel : RequestFormViewModel
    {
        #region Private Instances
        /// <summary>
        /// TrxType of each punch.
        /// </summary>
        private const int CheckInType = 1;
        private const int CheckOutType = 2;

        private DateTime _TrxDate;

        private TimeSpan _TrxTime;

        private string _Remarks;

        #endregion
        #region Methodes
        public ICommand CheckInCommand { get; private set; }

        public ICommand CheckOutCommand { get; private set; }

        #endregion
        #region Properties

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

        #endregion

        public AttendanceRequestViewModel()
        {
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

            await Send(() =>
            {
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
                return _service.InsertAttendanceRequest(attendanceRequest);
            }, false);
        }
    }
}
