/*
 * Backs a leave-balance screen. The constructor sets AsOfDate to now, and SendRequestCommand runs
 * SendRequest, which sends the employee number from AppSettings and that date to
 * DataService.GetLeaveBalance. The reply fills the actual and deserved balances and a list of
 * other leave balances chosen by layout direction. OtherLeaveSize is then derived from that list's
 * count, using platform-specific constants. Failures are caught and reported with a generic alert,
 * and IsBusy is cleared on every path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Xamarin.Forms;
using UXDivers.Artina.Shared;

namespace LanleRa
{
    public class EmployeeLeaveBalanceViewModel : ObservableObject
    {
        private bool _IsBusy;
        private bool _Successful;
        private int _OtherLeaveSize;
        private DateTime _AsOfDate;
        private double _DeservedBalance;
        private double _ActualBalance;
        private List<OtherLeaveBalance> _OtherLeaveBalances;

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
        public double DeservedBalance
        {
            get { return _DeservedBalance; }
            set { SetProperty(ref _DeservedBalance, value); }
        }
        public double ActualBalance
        {
            get { return _ActualBalance; }
            set { SetProperty(ref _ActualBalance, value); }
        }
        public int OtherLeaveSize
        {
            get { return _OtherLeaveSize; }
            set { SetProperty(ref _OtherLeaveSize, value); }
        }

        public DateTime AsOfDate
        {
            get { return _AsOfDate; }
            set { SetProperty(ref _AsOfDate, value); }
        }
        public List<OtherLeaveBalance> OtherLeaveBalances
        {
            get { return _OtherLeaveBalances; }
            set { SetProperty(ref _OtherLeaveBalances, value); }
        }



        /// <summary>
        /// AsOfDate starts at the current moment, so a request sent without editing it asks for the
        /// balance as of now.
        /// </summary>
        public EmployeeLeaveBalanceViewModel() : base(synchronousPropertyChanges: true)
        {
            IsBusy = false;
            _service = new DataService();
            AsOfDate = DateTime.Now;
            SendRequestCommand = new Command(SendRequest);
        }


        /// <summary>
        /// Declared async void so it fits the Command action; all exceptions stay inside its try
        /// block.
        /// </summary>
        private async void SendRequest()
        {
            try
            {
                IsBusy = true;

                LeaveBalance InputData = new LeaveBalance
                {
                    EmployeeNo = AppSettings.employeeNo,
                    AsOfDate = AsOfDate

                };

                var Response = await _service.GetLeaveBalance(InputData);

                ActualBalance = Response.ActualBalance;
                DeservedBalance = Response.DeservedBalance;
                // The reply carries two versions of the other-balance list: the E list is used for
                // left-to-right layout, and the A list for any other direction.
                if(Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight)
                {
                    OtherLeaveBalances = Response.OtherLeaveBalanceE;

                }
                else
                {

                    OtherLeaveBalances = Response.OtherLeaveBalanceA;
                }
                // For example, 3 entries give 50 + 80 × 3 = 290 on iOS and 60 + 115 × 3 = 405
                // elsewhere. A null list throws here and reaches the catch before Successful is
                // set.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    OtherLeaveSize = (50) + (80 * OtherLeaveBalances.Count);
                }
                else
                {
                    OtherLeaveSize = (60) + (115 * OtherLeaveBalances.Count);
                }
                
                Successful = true;
                IsBusy = false;



            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
            finally
            {
                // Clears the busy flag after success and after the alert path alike.
                IsBusy = false;
            }
        }

        static readonly DateTime MinimumDate = new DateTime(2000, 1, 1);
        static readonly DateTime MaximumDate = new DateTime(2050, 12, 31);


    }
}
