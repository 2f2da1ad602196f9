using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the official duty request form: a new request loads the duty types and reasons, an
    /// opened one is loaded from the server with its attachments and shown read-only until it is
    /// edited.
    /// </summary>
    public class OfficialDutyRequestViewModel : RequestFormViewModel
    {
        #region Private Instances
        private List<string> _PermissionTypeName;

        private int _PermissionTypeIndex = -1;

        private List<string> _ReasonTypeName;

        private int _ReasonIDIndex = -1;

        private DateTime _PermissionDate;

        private DateTime _PermissionDateTo;

        private TimeSpan _TimeFrom;

        private TimeSpan _TimeTo;

        private string _Remarks;

        private List<Attachment> _Attachments;

        private List<OfficialDutyType> _dutyTypes = new List<OfficialDutyType>();

        private List<OfficialDutyReason> _dutyReasons = new List<OfficialDutyReason>();

        private int _requestID;

        private int _workflowID;

        #endregion
        #region Methodes
        public ICommand SendRequestCommand { get; private set; }

        #endregion
        #region Properties

        public List<string> PermissionTypeName
        {
            get => _PermissionTypeName;
            set => SetProperty(ref _PermissionTypeName, value);
        }

        public int PermissionTypeIndex
        {
            get => _PermissionTypeIndex;
            set => SetProperty(ref _PermissionTypeIndex, value);
        }

        public List<string> ReasonTypeName
        {
            get => _ReasonTypeName;
            set => SetProperty(ref _ReasonTypeName, value);
        }

        public int ReasonIDIndex
        {
            get => _ReasonIDIndex;
            set => SetProperty(ref _ReasonIDIndex, value);
        }

        public DateTime PermissionDate
        {
            get => _PermissionDate;
            set => SetProperty(ref _PermissionDate, value);
        }

        public DateTime PermissionDateTo
        {
            get => _PermissionDateTo;
            set => SetProperty(ref _PermissionDateTo, value);
        }

        public TimeSpan TimeFrom
        {
            get => _TimeFrom;
            set => SetProperty(ref _TimeFrom, value);
        }

        public TimeSpan TimeTo
        {
            get => _TimeTo;
            set => SetProperty(ref _TimeTo, value);
        }

        public string Remarks
        {
            get => _Remarks;
            set => SetProperty(ref _Remarks, value);
        }

        /// <summary>
        /// The page adds photos to this list in place; it is never null.
        /// </summary>
        public List<Attachment> Attachments
        {
            get => _Attachments;
            set => SetProperty(ref _Attachments, value);
        }

        public DateTime MinimumDate { get; } = new DateTime(2000, 01, 01);

        public DateTime MaximumDate { get; } = new DateTime(2050, 12, 31);

        #endregion

        /// <summary>
        /// A new request: today for both dates, the current time and editable fields.
        /// </summary>
        public OfficialDutyRequestViewModel()
        {
            Initialize();
            IsEnabled = true;
            PermissionDate = DateTime.Today;
            PermissionDateTo = DateTime.Today;
            TimeFrom = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            TimeTo = TimeFrom;
            LoadData();
        }

        /// <summary>
        /// An opened request. It is loaded before the constructor returns, so the page and its
        /// workflow control bind to the stored values at once.
        /// </summary>
        public OfficialDutyRequestViewModel(int requestID, int workflowId)
        {
            Initialize();
            IsEnabled = false;
            _requestID = requestID;
            _workflowID = workflowId;
            try
            {
                SetLists(_service.GetOfficialDutyTypes().Result, _service.GetOfficialDutyReasons().Result);
                var result = _service.OpenOfficialDutyRequest(requestID, workflowId).Result;

                PermissionTypeIndex = _dutyTypes.FindIndex(a => a.ID == result.PermissionType);
                ReasonIDIndex = _dutyReasons.FindIndex(a => a.ID == result.ReasonID);
                PermissionDate = result.PermissionDate.Date;
                PermissionDateTo = result.PermissionDateTo.Date;
                TimeFrom = result.TimeFrom.HasValue ? result.TimeFrom.Value.TimeOfDay : TimeSpan.Zero;
                TimeTo = result.TimeTo.HasValue ? result.TimeTo.Value.TimeOfDay : TimeSpan.Zero;
                Remarks = result.Remarks;
                if (result.Attachments != null)
                {
                    Attachments = result.Attachments;
                }
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Input Error", AppResources.SomethingWentWrong, "OK");
            }
        }

        private void Initialize()
        {
            Attachments = new List<Attachment>();
            SendRequestCommand = new Command(SendRequest);
        }

        /// <summary>
        /// Keeps the server's lists for their IDs and shows their names in the current language.
        /// </summary>
        private void SetLists(List<OfficialDutyType> types, List<OfficialDutyReason> reasons)
        {
            _dutyTypes = types ?? new List<OfficialDutyType>();
            _dutyReasons = reasons ?? new List<OfficialDutyReason>();
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
            {
                PermissionTypeName = _dutyTypes.Select(a => a.EDescription).ToList();
                ReasonTypeName = _dutyReasons.Select(a => a.EDescription).ToList();
            }
            else
            {
                PermissionTypeName = _dutyTypes.Select(a => a.ADescription).ToList();
                ReasonTypeName = _dutyReasons.Select(a => a.ADescription).ToList();
            }
        }

        private async void LoadData()
        {
            await WhileBusy(async () =>
            {
                SetLists(await _service.GetOfficialDutyTypes(), await _service.GetOfficialDutyReasons());
            });
        }

        /// <summary>
        /// Checks the form; an empty result means it may be sent.
        /// </summary>
        private string Validate()
        {
            if (PermissionTypeIndex < 0)
            {
                return AppResources.ValidationOfficialDutyType;
            }
            if (ReasonIDIndex < 0)
            {
                return AppResources.ValidationOfficialDutyReason;
            }
            if (PermissionDateTo.Date < PermissionDate.Date)
            {
                return AppResources.ValidationDateTo;
            }
            if (PermissionDateTo.Date + TimeTo <= PermissionDate.Date + TimeFrom)
            {
                return AppResources.ValidationTimeTo;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends a new request, or the edited one when the page opened a stored request (its ID
        /// goes with it). The server answers blank when it stores the request, and only then does
        /// the page leave; otherwise its answer is shown.
        /// </summary>
        private async void SendRequest()
        {
            if (ShowValidation(Validate()))
            {
                return;
            }

            IsEnabled = false;
            await Send(() =>
            {
                var officialDutyRequest = new OfficialDuty
                {
                    ID = _requestID,
                    EmployeeID = AppSettings.employeeNo,
                    PermissionType = _dutyTypes[PermissionTypeIndex].ID,
                    ReasonID = _dutyReasons[ReasonIDIndex].ID,
                    PermissionDate = PermissionDate.Date,
                    PermissionDateTo = PermissionDateTo.Date,
                    TimeFrom = PermissionDate.Date + TimeFrom,
                    TimeTo = PermissionDateTo.Date + TimeTo,
                    Remarks = Remarks,
                    Attachments = Attachments,
                    workflowId = _workflowID
                };
                return _service.InsertOfficialDutyRequest(officialDutyRequest);
            }, _requestID > 0);
            IsEnabled = true;
        }
    }
}
