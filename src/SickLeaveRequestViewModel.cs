using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the sick leave form and its calculation popup: a new request is typed in and sent, an
    /// opened request is loaded from the server and shown read-only until Edit unlocks it.
    /// </summary>
    public class SickLeaveRequestViewModel : RequestFormViewModel
    {
        #region Private Instances

        private int _requestID;
        private int _workflowID;
        private int _employeeNo;
        /// <summary>The request as opened or as last calculated by the server; the popup shows it.</summary>
        private SickLeave _sickLeave;
        private string _totalNoOfDays;
        private DateTime _dateFrom;
        private string _mobile;
        private string _remarks;
        private List<Attachment> _attachments;
        #endregion

        #region Constructor

        public SickLeaveRequestViewModel()
        {
            Initialize(0, 0);
            _employeeNo = AppSettings.employeeNo;
            DateFrom = DateTime.Today;
            Attachments = new List<Attachment>();
            IsEnabled = true;
        }

        /// <summary>
        /// Loads the request before returning, since the page reads Attachments at once.
        /// </summary>
        public SickLeaveRequestViewModel(int requestID, int workflowID)
        {
            Initialize(requestID, workflowID);
            IsEnabled = false;
            try
            {
                _sickLeave = _service.OpenSickLeaveRequest(requestID, workflowID).Result;
                _employeeNo = _sickLeave.EmployeeNo;
                TotalNoOfDays = _sickLeave.TotalNoOfDays.ToString();
                DateFrom = _sickLeave.DateFrom;
                Mobile = _sickLeave.Mobile;
                Remarks = _sickLeave.Remarks;
                Attachments = _sickLeave.Attachments ?? new List<Attachment>();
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

        #endregion

        #region Methodes

        public ICommand SendRequestCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Text as typed, so that input that is no whole number can be reported.
        /// </summary>
        public string TotalNoOfDays
        {
            get => _totalNoOfDays;
            set => SetProperty(ref _totalNoOfDays, value);
        }

        public DateTime DateFrom
        {
            get => _dateFrom;
            set => SetProperty(ref _dateFrom, value);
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

        public string RequestedDaysText => _sickLeave == null ? null : _sickLeave.RequestedDays + " " + AppResources.StringDays;

        public DateTime? LastWorkingDate => _sickLeave?.LastWorkingDate;

        public DateTime? DateTo => _sickLeave?.DateTo;

        public DateTime? DateReturn => _sickLeave?.DateReturn;

        #endregion

        #region Command Handlers

        /// <summary>
        /// Checks the input, then has the server calculate the leave. Returns the reason the
        /// request is refused, or "" when the figures are ready for the popup.
        /// </summary>
        public async Task<string> CalculateLeave()
        {
            int days;
            string message = string.Empty;
            if (!int.TryParse(TotalNoOfDays, out days) || days <= 0)
            {
                message = AppResources.ValidationNumberOfDays;
            }
            else
            {
                try
                {
                    IsBusy = true;
                    var result = await _service.ValidateSickLeaveRequest(CreateRequest(days));
                    if (!string.IsNullOrEmpty(result.Message))
                    {
                        message = result.Message;
                    }
                    else
                    {
                        _sickLeave = result;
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
            await Send(() => _service.InsertSickLeaveRequest(CreateRequest(int.Parse(TotalNoOfDays))), _requestID > 0);
        }

        private SickLeave CreateRequest(int days)
        {
            return new SickLeave
            {
                ID = _requestID,
                WorkflowID = _workflowID,
                EmployeeNo = _employeeNo,
                DateFrom = DateFrom,
                TotalNoOfDays = days,
                Mobile = Mobile,
                Remarks = Remarks,
                EntryDate = DateTime.Now,
                Attachments = Attachments
            };
        }

        #endregion
    }
}
