using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the annual leave form and its calculation popup. The server's setup rules decide how
    /// the leave is entered (number of days or a date range) and which parts show; a new request
    /// is typed in and sent, an opened request is loaded from the server and shown read-only until
    /// Edit unlocks it.
    /// </summary>
    public class AnnualLeaveRequestViewModel : RequestFormViewModel
    {
        #region Private Instances

        private int _requestID;
        private int _workflowID;
        private int _employeeNo;
        private LeaveRule _leaveRule = new LeaveRule();
        /// <summary>The request as opened or as last calculated by the server; the popup shows it.</summary>
        private AnnualLeave _annualLeave;
        private string _requestedDays;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private bool _useFullYearBalance;
        private List<string> _delegatedEmployees;
        private int _delegatedEmployeeIndex = -1;
        private bool _isLeaveExtension;
        private string _mobile;
        private string _remarks;
        private List<Attachment> _attachments;
        #endregion

        #region Constructor

        public AnnualLeaveRequestViewModel()
        {
            Initialize(0, 0);
            _employeeNo = AppSettings.employeeNo;
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today;
            Attachments = new List<Attachment>();
            IsEnabled = true;
            LoadSetup();
        }

        /// <summary>
        /// Loads the request and its setup rules before returning, since the page reads
        /// Attachments at once.
        /// </summary>
        public AnnualLeaveRequestViewModel(int requestID, int workflowID)
        {
            Initialize(requestID, workflowID);
            IsEnabled = false;
            try
            {
                _annualLeave = _service.OpenAnnualLeaveRequest(requestID, workflowID).Result;
                _employeeNo = _annualLeave.EmployeeNo;
                SetLeaveRule(_service.AnnualLeaveRequestSetup(_employeeNo, workflowID, _annualLeave.RequestedDays).Result);
                RequestedDays = _annualLeave.RequestedDays.ToString();
                DateFrom = _annualLeave.DateFrom;
                DateTo = _annualLeave.DateTo;
                UseFullYearBalance = _annualLeave.UseFullYearBalance;
                DelegatedEmployeeIndex = _leaveRule.DelegatedEmployees.FindIndex(e => e.EmployeeNo == _annualLeave.DelegatedEmployeeNo);
                IsLeaveExtension = _annualLeave.IsLeaveExtension;
                Mobile = _annualLeave.Mobile;
                Remarks = _annualLeave.Remarks;
                Attachments = _annualLeave.Attachments ?? new List<Attachment>();
            }
            catch (Exception)
            {
                Attachments = new List<Attachment>();
                Application.Current.MainPage.DisplayAlert("Input Error", AppResources.SomethingWentWrong, "OK");
            }
        }

        private void Initialize(int requestID, int workflowID)
        {
            _requestID = requestID;
            _workflowID = workflowID;
            SendRequestCommand = new Command(SendRequest);
        }

        private async void LoadSetup()
        {
            await WhileBusy(async () =>
            {
                SetLeaveRule(await _service.AnnualLeaveRequestSetup(_employeeNo, 0, 0));
                UseFullYearBalance = _leaveRule.UseFullYearBalanceChecked;
                NotifyAllPropertiesChanged();
            });
        }

        /// <summary>
        /// The delegated employees are named in English or Arabic, as the layout direction is.
        /// </summary>
        private void SetLeaveRule(LeaveRule leaveRule)
        {
            _leaveRule = leaveRule ?? new LeaveRule();
            if (_leaveRule.DelegatedEmployees == null)
            {
                _leaveRule.DelegatedEmployees = new List<DelegatedEmployee>();
            }
            bool english = Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight;
            DelegatedEmployees = _leaveRule.DelegatedEmployees.Select(e => english ? e.FullNameE : e.FullNameA).ToList();
        }

        #endregion

        #region Methodes

        public ICommand SendRequestCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// The leave is entered as a date range when the setup allows only that; otherwise as a
        /// number of days from DateFrom.
        /// </summary>
        public bool FromTo => _leaveRule.FromTo && !_leaveRule.NoOfDays;

        public bool NoOfDays => !FromTo;

        /// <summary>
        /// Text as typed, so that input that is no whole number can be reported.
        /// </summary>
        public string RequestedDays
        {
            get => _requestedDays;
            set => SetProperty(ref _requestedDays, value);
        }

        public DateTime DateFrom
        {
            get => _dateFrom;
            set => SetProperty(ref _dateFrom, value);
        }

        public DateTime DateTo
        {
            get => _dateTo;
            set => SetProperty(ref _dateTo, value);
        }

        public DateTime MinimumDate => new DateTime(2000, 01, 01);

        public DateTime MaximumDate => new DateTime(2050, 12, 31);

        /// <summary>
        /// Bound to IsVisible: the choice shows when the setup lets the year-end balance be used.
        /// </summary>
        public bool AllowUsingYearEndBalanceESS => _leaveRule.AllowUsingYearEndBalanceESS && !_leaveRule.HideFullYearFromESS;

        public bool UseFullYearBalance
        {
            get => _useFullYearBalance;
            set
            {
                SetProperty(ref _useFullYearBalance, value);
                NotifyPropertyChanged(nameof(ShowFullYearBalance));
            }
        }

        public List<string> DelegatedEmployees
        {
            get => _delegatedEmployees;
            set => SetProperty(ref _delegatedEmployees, value);
        }

        public int DelegatedEmployeeIndex
        {
            get => _delegatedEmployeeIndex;
            set => SetProperty(ref _delegatedEmployeeIndex, value);
        }

        /// <summary>
        /// The Show* flags are bound to IsVisible (here and in the popup): each is true when the
        /// setup does not hide its part.
        /// </summary>
        public bool ShowDelegatedEmployee => !_leaveRule.HideDelegatedEmployeeFromESS;

        public bool ShowFullYear => !_leaveRule.HideFullYearFromESS;

        /// <summary>
        /// The balance at the leave's end shows only when the full year balance is used.
        /// </summary>
        public bool ShowFullYearBalance => !_leaveRule.HideFullYearFromESS && UseFullYearBalance;

        public bool ShowPaymentDetail => !_leaveRule.HidePaymentDetailFromESS;

        /// <summary>
        /// Bound to IsVisible: a leave may extend an earlier one when the setup allows extension
        /// days.
        /// </summary>
        public bool AllowsLeaveExtension => _leaveRule.MaxAllowedDaysForLeaveExtension > 0;

        public bool IsLeaveExtension
        {
            get => _isLeaveExtension;
            set => SetProperty(ref _isLeaveExtension, value);
        }

        public string Mobile
        {
            get => _mobile;
            set => SetProperty(ref _mobile, value);
        }

        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }

        public List<Attachment> Attachments
        {
            get => _attachments;
            set => SetProperty(ref _attachments, value);
        }

        public DateTime? LastWorkingDay => _annualLeave?.LastWorkingDay;

        public DateTime? ReturnDate => _annualLeave?.ReturnDate;

        public string TotalWeeklyHolidaysText => DaysText(_annualLeave?.TotalWeeklyHolidays);

        public string TotalOfficialHolidaysText => DaysText(_annualLeave?.TotalOfficailHolidays);

        public string NetPaidDaysText => DaysText(_annualLeave?.NetPaidDays);

        public string UnpaidDaysText => DaysText(_annualLeave?.UnpaidDays);

        public string EntitlementText => DaysText(_annualLeave?.Entitlement);

        public string AnnualLeaveBalanceText => DaysText(_annualLeave?.AnnualLeaveBalance);

        public string RemainingBalanceText => DaysText(_annualLeave?.RemainingBalance);

        public string FullYearBalanceText => DaysText(_annualLeave?.FullYearBalance);

        public int? LeaveExtensionNo => _annualLeave?.LeaveExtensionNo;

        public double? TotalAdditions => _annualLeave?.TotalAdditions;

        public double? TotalDeductions => _annualLeave?.TotalDeductions;

        public double? TotalLeaveAmount => _annualLeave?.TotalLeaveAmount;

        public double? TotalPaidAmount => _annualLeave?.TotalPaidAmount;

        private static string DaysText(double? days)
        {
            return days == null ? null : days + " " + AppResources.StringDays;
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Checks the input, then has the server calculate the leave. Returns the reason the
        /// request is refused, or "" when the figures are ready for the popup.
        /// </summary>
        public async Task<string> CalculateLeave()
        {
            int days = 0;
            string message = string.Empty;
            if (NoOfDays && (!int.TryParse(RequestedDays, out days) || days <= 0))
            {
                message = AppResources.ValidationNumberOfDays;
            }
            else if (FromTo && DateTo < DateFrom)
            {
                message = AppResources.ValidationDateTo;
            }
            else if (ShowDelegatedEmployee && _leaveRule.RequireDelegatedEmployee && DelegatedEmployeeIndex < 0)
            {
                message = AppResources.ValidationDelegatedEmployee;
            }
            else if (_leaveRule.RequireMobileInESS && string.IsNullOrWhiteSpace(Mobile))
            {
                message = AppResources.ValidationMobile;
            }
            else
            {
                try
                {
                    IsBusy = true;
                    var result = await _service.ValidateAnnualLeaveRequest(CreateRequest(days));
                    if (!string.IsNullOrEmpty(result.Message))
                    {
                        message = result.Message;
                    }
                    else
                    {
                        _annualLeave = result;
                        DateTo = result.DateTo;
                        IsLeaveExtension = result.IsLeaveExtension;
                        NotifyAllPropertiesChanged();
                    }
                }
                catch (Exception)
                {
                    message = AppResources.SomethingWentWrong;
                }
                finally
                {
                    IsBusy = false;
                }
            }
            ShowValidation(message);
            return message;
        }

        /// <summary>
        /// Sends a new request, or the edited one when opened. The server answers "" when it has
        /// stored the request, and the page then leaves; any other answer is its reason to refuse.
        /// </summary>
        private async void SendRequest()
        {
            string message = await CalculateLeave();
            if (message.Length > 0)
            {
                await Application.Current.MainPage.DisplayAlert("Input Error", message, "OK");
                return;
            }
            await Send(() => _service.InsertAnnualLeaveRequest(CreateRequest(NoOfDays ? int.Parse(RequestedDays) : 0)), _requestID > 0);
        }

        /// <summary>
        /// A leave entered as a number of days sends those days and leaves the end to the server;
        /// a date range sends no days and its end date.
        /// </summary>
        private AnnualLeave CreateRequest(int days)
        {
            var request = new AnnualLeave
            {
                RequestID = _requestID,
                WorkflowID = _workflowID,
                EmployeeNo = _employeeNo,
                DateFrom = DateFrom,
                DateTo = FromTo ? DateTo : default(DateTime),
                RequestedDays = FromTo ? 0 : days,
                NumberOfDays = FromTo ? 0 : days,
                UseFullYearBalance = UseFullYearBalance,
                IsLeaveExtension = IsLeaveExtension,
                LeaveExtensionNo = _annualLeave == null ? 0 : _annualLeave.LeaveExtensionNo,
                Mobile = Mobile,
                Remarks = Remarks,
                EntryDate = DateTime.Now,
                Attachments = Attachments
            };
            if (DelegatedEmployeeIndex >= 0 && DelegatedEmployeeIndex < _leaveRule.DelegatedEmployees.Count)
            {
                request.DelegatedEmployeeNo = _leaveRule.DelegatedEmployees[DelegatedEmployeeIndex].EmployeeNo;
            }
            return request;
        }

        #endregion
    }
}
