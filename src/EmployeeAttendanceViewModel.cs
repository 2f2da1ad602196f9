/*
 * Backs an attendance query screen. The constructor sets a default date range from day 1 of the
 * current month to now, and SendRequestCommand runs SendRequest, which sends the employee number
 * from AppSettings and that range to DataService.GetEmployeeAttendance. The reply fills the period
 * list, two sets of totals taken from the first summary entry, and the two-period flag.
 * AttendanceSize is then computed from the period count, using different constants on iOS. IsBusy
 * is set for the length of the request, and any exception ends in a generic alert instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Xamarin.Forms;
using UXDivers.Artina.Shared;

namespace LanleRa
{
    public class EmployeeAttendanceViewModel : ObservableObject
    {
        private bool _IsBusy;
        private bool _Successful;
        private bool _is2Periods;
        private DateTime? _DateTo;
        private DateTime? _DateFrom;
        private List<AttendanceType> _Period;
        private int _TotalAbsent01;
        private DateTime? _TotalLateIn01;
        /// <summary>
        /// Late-in and permission totals are nullable DateTime values copied straight from the
        /// reply; the 01 fields take the summary's Time01 values and the 02 fields its Time02
        /// values.
        /// </summary>
        private DateTime? _TotalPermission01;
        private int _TotalAbsent02;
        private DateTime? _TotalLateIn02;
        private DateTime? _TotalPermission02;
        private int _AttendanceSize;
        

        /// <summary>
        /// Created once in the constructor and reused for every request.
        /// </summary>
        DataService _service;

        public ICommand SendRequestCommand { get; private set; }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        public bool Successful
        {
            get { return _Successful; }
            set { SetProperty(ref _Successful, value); }
        }
        public bool is2Periods
        {
            get { return _is2Periods; }
            set { SetProperty(ref _is2Periods, value); }
        }
        public int AttendanceSize
        {
            get { return _AttendanceSize; }
            set { SetProperty(ref _AttendanceSize, value); }
        }
        public DateTime? DateTo
        {
            get { return _DateTo; }
            set
            {
                SetProperty(ref _DateTo, value);

            }
        }

        public DateTime? DateFrom
        {
            get { return _DateFrom; }
            set
            {
                SetProperty(ref _DateFrom, value);

            }
        }
        public int TotalAbsent01
        {
            get { return _TotalAbsent01; }
            set { SetProperty(ref _TotalAbsent01, value); }
        }
        public DateTime? TotalLateIn01
        {
            get { return _TotalLateIn01; }
            set { SetProperty(ref _TotalLateIn01, value); }
        }
        public DateTime? TotalPermission01
        {
            get { return _TotalPermission01; }
            set { SetProperty(ref _TotalPermission01, value); }
        }
        public int TotalAbsent02
        {
            get { return _TotalAbsent02; }
            set { SetProperty(ref _TotalAbsent02, value); }
        }
        public DateTime? TotalLateIn02
        {
            get { return _TotalLateIn02; }
            set { SetProperty(ref _TotalLateIn02, value); }
        }
        public DateTime? TotalPermission02
        {
            get { return _TotalPermission02; }
            set { SetProperty(ref _TotalPermission02, value); }
        }
        public List<AttendanceType> Period
        {
            get { return _Period; }
            set { SetProperty(ref _Period, value); }
        }



        /// <summary>
        /// The defaults mean a request sent before the user touches the pickers covers midnight on
        /// day 1 of the current month up to the current moment.
        /// </summary>
        public EmployeeAttendanceViewModel() : base(synchronousPropertyChanges: true)
        {
            IsBusy = false;
            _service = new DataService();
            DateFrom = new DateTime(DateTime.Now.Year,DateTime.Now.Month,1);
            DateTo = DateTime.Now;
            is2Periods = false;
            SendRequestCommand = new Command(SendRequest);
        }


        /// <summary>
        /// Declared async void so it can be the Command action; every exception is caught inside,
        /// so none escapes to the command.
        /// </summary>
        private async void SendRequest()
        {
            try
            {
                IsBusy = true;



                Attendance InputData = new Attendance
                {
                    EmployeeNo = AppSettings.employeeNo,
                    DateFrom = DateFrom,
                    DateTo = DateTo
                };

                var Response = await _service.GetEmployeeAttendance(InputData);

                Period = Response.Period;

                var periodSummary = Response.PeriodSummary; 

                // Only the first summary entry is read, and an empty PeriodSummary throws here,
                // which leads to the alert in the catch.
                TotalAbsent01 = periodSummary[0].Time01IsAbsentNumber;
                TotalLateIn01 = periodSummary[0].Time01LateIn;
                TotalPermission01 = periodSummary[0].Time01TotalPermissions;

                TotalAbsent02 = periodSummary[0].Time02IsAbsentNumber;
                TotalLateIn02 = periodSummary[0].Time02LateIn;
                TotalPermission02 = periodSummary[0].Time02TotalPermissions;

                is2Periods = Response.is2Periods;

                Successful = true;

                

                // AttendanceSize grows linearly with the number of periods. For example, 4 periods
                // give 145 + 126 × 4 = 649 on iOS and 167 + 150 × 4 = 767 on other platforms. A
                // null Period throws here and goes to the catch.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    AttendanceSize = (145) + (126 * Period.Count);
                }
                else
                {
                    AttendanceSize = (167) + (150 * Period.Count);
                }



                IsBusy = false;
                


            }
            catch (Exception ex)
            {
                // Any failure, from the service call or from reading the reply, shows the same
                // generic message, and the exception details are not displayed.
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
            finally
            {
                // Runs after both success and failure, so the busy flag is cleared on the alert
                // path too.
                IsBusy = false;
            }
        }

        public DateTime MinimumDate { get; } = new DateTime(2000, 1, 1);
        public DateTime MaximumDate { get; } = new DateTime(2050, 12, 31);


    }
}
