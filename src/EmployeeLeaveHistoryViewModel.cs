/*
 * Requests the logged-in employee's leave history (AppSettings.employeeNo) for a date range that
 * defaults to the current calendar year. SendRequestCommand builds a LeaveHistory request and
 * awaits DataService. It takes LeaveHistoryE when the layout is left-to-right and LeaveHistoryA
 * otherwise. It then sets the HasInformation/NoInformation pair and computes LeaveSize, a height
 * derived from the row count with per-platform constants. IsBusy is raised for the duration and
 * cleared in finally; any exception becomes a generic alert.
 */
using LanleRa.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace LanleRa
{
    public class EmployeeLeaveHistoryViewModel : ObservableObject
    {
        #region Private Instances
        private bool _IsBusy;

        /// <summary>
        /// After a request, NoInformation and HasInformation are always opposites; before the first
        /// request both are false, so neither state is shown.
        /// </summary>
        private bool _NoInformation;

        private bool _HasInformation;

        /// <summary>
        /// Height derived from the number of leave rows; it keeps its previous value when the
        /// returned list is null.
        /// </summary>
        private int _LeaveSize;

        private DateTime? _DateTo;

        private DateTime? _DateFrom;

        private List<LeaveModel> _LeaveHistory;

        private DataService _service;

        #endregion
        #region Methodes
        public ICommand SendRequestCommand { get; private set; }

        #endregion
        #region Properties

        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
            
        }

        public bool NoInformation
        {
            get => _NoInformation;
            set => SetProperty(ref _NoInformation, value);

        }

        public bool HasInformation
        {
            get => _HasInformation;
            set => SetProperty(ref _HasInformation, value);

        }

        public int LeaveSize
        {
            get => _LeaveSize;
            set => SetProperty(ref _LeaveSize, value);

        }

        public DateTime? DateTo
        {
            get => _DateTo;
            set => SetProperty(ref _DateTo, value);

        }

        public DateTime? DateFrom
        {
            get => _DateFrom;
            set => SetProperty(ref _DateFrom, value);

        }

        public List<LeaveModel> LeaveHistory
        {
            get => _LeaveHistory;
            set => SetProperty(ref _LeaveHistory, value);

        }

        private static readonly DateTime MinimumDate = new DateTime(2000, 01, 01);
        private static readonly DateTime MaximumDate = new DateTime(2050, 12, 31);


        #endregion

        public EmployeeLeaveHistoryViewModel() : base(true)
        {
            IsBusy = false;
            _service = new DataService();
            // The range runs from 1 January to 31 December of the year the view model is created
            // in.
            DateFrom = new DateTime(DateTime.Now.Year, 1, 1);
            DateTo = new DateTime(DateTime.Now.Year, 12, 31);
            HasInformation = false;
            NoInformation = false;
            SendRequestCommand = new Command(SendRequest);
        }

        private async void SendRequest()
        {
            try
            {
                IsBusy = true;
                var leaveHistoryRequest = new LeaveHistory
                {
                    EmployeeNo = AppSettings.employeeNo,
                    DateFrom = DateFrom,
                    DateTo = DateTo
                };
                // A null result makes the next member access throw, which ends in the catch
                // block's alert.
                var result = await _service.GetLeaveHistory(leaveHistoryRequest);


                if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
                {
                    LeaveHistory = result.LeaveHistoryE;
                }
                else
                {
                    LeaveHistory = result.LeaveHistoryA;
                }

                // Only a null list counts as no information; an empty list sets HasInformation
                // with zero rows.
                if (LeaveHistory == null)
                {
                    HasInformation = false;
                    NoInformation = true;
                }
                else
                {
                    HasInformation = true;
                    NoInformation = false;
                }

                if (LeaveHistory != null)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // For example, 3 rows give 50 + 108 × 3 = 374 on iOS, and 60 + 115 × 3
                            // = 405 on every other platform.
                            LeaveSize = 50 + (108 * LeaveHistory.Count);
                            break;
                        default:
                            LeaveSize = 60 + (115 * LeaveHistory.Count);
                            break;
                    }
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
