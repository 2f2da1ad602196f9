/*
 * A page that binds to a new EmployeeAttendanceViewModel, runs its SendRequestCommand on appearing
 * while the list row height is still -1, and blanks the model's date range to the minimum date
 * around the base disappearing call before restoring it.
 */
using System;
using Xamarin.Forms;

namespace LanleRa
{
    public partial class EmployeeAttendance : ContentPage
    {
        DateTime? _dateFrom, _dateTo;
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //If newly pushed
            if (FirstPeriodListView.RowHeight.Equals(-1))
            {
                // On Android the constructor assigns RowHeight a computed value, so this reload is
                // skipped there unless that value happens to be -1.
                ReloadData();
            }
        }

        protected override void OnDisappearing()
        {
            var model = BindingContext as EmployeeAttendanceViewModel;

            _dateFrom = model.DateFrom;
            _dateTo = model.DateTo;
            // Clearing happens only when both dates differ from the minimum date.
            var clearDate = !model.DateFrom.Equals(GlobalUtils.MinimumDate()) && 
                !model.DateTo.Equals(GlobalUtils.MinimumDate());
            if (clearDate)
            {
                model.DateFrom = GlobalUtils.MinimumDate();
                model.DateTo = GlobalUtils.MinimumDate();
            }

            base.OnDisappearing();

            if (clearDate)
            {
                // Put back the values saved before clearing, so the page keeps its range
                // afterward.
                model.DateFrom = _dateFrom;
                model.DateTo = _dateTo;
            }
        }

        public EmployeeAttendance()
        {
            InitializeComponent();
            InitializeLayout();

            if (Device.RuntimePlatform == Device.Android)
                FirstPeriodListView.RowHeight = 236 + GlobalUtils.BottomOffset();
            this.BindingContext = new EmployeeAttendanceViewModel();
        }

        #region Methods

        void ReloadData()
        {
            (BindingContext as EmployeeAttendanceViewModel).SendRequestCommand.Execute(null);
        }

        #endregion Methods
    }
}
