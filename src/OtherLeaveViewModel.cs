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
    /// Backs the other leave form and its calculation popup: a new request picks one of the
    /// server's leave types, an opened request is loaded from the server and shown read-only until
    /// Edit unlocks it.
    /// </summary>
    public class OtherLeaveViewModel : RequestFormViewModel
    {
        #region Private Instances

        private int _requestID;
        private int _workflowID;
        private int _employeeNo;
        private List<OtherLeaveType> _leaveTypes = new List<OtherLeaveType>();
        /// <summary>The request as opened or as last calculated by the server; the popup shows it.</summary>
        private OtherLeave _otherLeave;
        private List<string> _leaveType;
        private int _leaveIndex = -1;
        private int _entitlement;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private string _mobile;
        private string _remarks;
        private List<Attachment> _attachments;
        #endregion

        #region Constructor

        public OtherLeaveViewModel()
        {
            Initialize(0, 0);
            _employeeNo = AppSettings.employeeNo;
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today;
            Attachments = new List<Attachment>();
            IsEnabled = true;
            LoadLeaveTypes();
        }

        /// <summary>
        /// Loads the request and the leave types before returning, since the page reads
        /// Attachments at once.
        /// </summary>
        public OtherLeaveViewModel(int requestID, int workflowID)
        {
            Initialize(requestID, workflowID);
            IsEnabled = false;
            try
            {
                _otherLeave = _service.openOtherLeaveRequest(requestID, workflowID).Result;
                SetLeaveTypes(_service.otherLeaveTypes().Result);
                _employeeNo = _otherLeave.EmployeeNo;
                LeaveIndex = _leaveTypes.FindIndex(t => t.LeaveTypeID == _otherLeave.LeaveTypeID);
                Entitlement = _otherLeave.Entitlement;
                DateFrom = _otherLeave.DateFrom;
                DateTo = _otherLeave.DateTo;
                Mobile = _otherLeave.Mobile;
                Remarks = _otherLeave.Remarks;
                Attachments = _otherLeave.Attachments ?? new List<Attachment>();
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

        private async void LoadLeaveTypes()
        {
            await WhileBusy(async () =>
            {
                SetLeaveTypes(await _service.otherLeaveTypes());
            });
        }

        /// <summary>
        /// The picker shows the English or the Arabic names, as the layout direction is.
        /// </summary>
        private void SetLeaveTypes(List<OtherLeaveType> leaveTypes)
        {
            _leaveTypes = leaveTypes ?? new List<OtherLeaveType>();
            bool english = Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight;
            LeaveType = _leaveTypes.Select(t => english ? t.EDescription : t.ADescription).ToList();
        }

        #endregion

        #region Methodes

        public ICommand SendRequestCommand { get; private set; }

        #endregion

        #region Properties

        public List<string> LeaveType
        {
            get => _leaveType;
            set => SetProperty(ref _leaveType, value);
        }

        /// <summary>
        /// Picking a type shows its entitlement.
        /// </summary>
        public int LeaveIndex
        {
            get => _leaveIndex;
            set
            {
                SetProperty(ref _leaveIndex, value);
                if (value >= 0 && value < _leaveTypes.Count)
                {
                    Entitlement = _leaveTypes[value].Entitlement;
                }
            }
        }

        public int Entitlement
        {
            get => _entitlement;
            set => SetProperty(ref _entitlement, value);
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

        public string TotalNoOfDaysText => _otherLeave == null ? null : _otherLeave.TotalNoOfDays + " " + AppResources.StringDays;

        public DateTime? LastWorkingDay => _otherLeave?.LastWorkingDay;

        public DateTime? ReturnDate => _otherLeave?.ReturnDate;

        public string BalanceText => _otherLeave == null ? null : _otherLeave.Balance + " " + AppResources.StringDays;

        #endregion

        #region Command Handlers

        /// <summary>
        /// Checks the input, then has the server calculate the leave. Returns the reason the
        /// request is refused, or "" when the figures are ready for the popup.
        /// </summary>
        public async Task<string> CalculateLeave()
        {
            if (LeaveIndex < 0 || LeaveIndex >= _leaveTypes.Count)
            {
                return AppResources.ValidationLeaveType;
            }
            if (DateTo < DateFrom)
            {
                return AppResources.ValidationDateTo;
            }
            try
            {
                IsBusy = true;
                var result = await _service.ValidateOtherLeaveRequest(CreateRequest());
                if (!string.IsNullOrEmpty(result.Message))
                {
                    return result.Message;
                }
                _otherLeave = result;
                NotifyAllPropertiesChanged();
                return string.Empty;
            }
            catch (Exception)
            {
                return AppResources.SomethingWentWrong;
            }
            finally
            {
                IsBusy = false;
            }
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
            await Send(() => _service.InsertOtherLeaveRequest(CreateRequest()), _requestID > 0);
        }

        private OtherLeave CreateRequest()
        {
            return new OtherLeave
            {
                Id = _requestID,
                workflowId = _workflowID,
                EmployeeNo = _employeeNo,
                LeaveTypeID = _leaveTypes[LeaveIndex].LeaveTypeID,
                Entitlement = Entitlement,
                DateFrom = DateFrom,
                DateTo = DateTo,
                Mobile = Mobile,
                Remarks = Remarks,
                Attachments = Attachments
            };
        }

        #endregion
    }
}
