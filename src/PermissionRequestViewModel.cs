using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the permission request form: a new request loads the permission types and reasons,
    /// an opened one is loaded from the server and shown read-only until it is edited.
    /// </summary>
    public class PermissionRequestViewModel : RequestFormViewModel
    {
        #region Private Instances
        private List<string> _PermissionTypeName;

        private int _PermissionTypeIndex = -1;

        private List<string> _ReasonTypeName;

        private int _ReasonIDIndex = -1;

        private DateTime _PermissionDate;

        private TimeSpan _TimeFrom;

        private TimeSpan _TimeTo;

        private string _Remarks;

        private List<PermissionType> _permissionTypes = new List<PermissionType>();

        private List<PermissionReason> _permissionReasons = new List<PermissionReason>();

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

        public DateTime MinimumDate { get; } = new DateTime(2000, 01, 01);

        public DateTime MaximumDate { get; } = new DateTime(2050, 12, 31);

        #endregion

        /// <summary>
        /// A new request: today's date, the current time and editable fields.
        /// </summary>
        public PermissionRequestViewModel()
        {
            Initialize();
            IsEnabled = true;
            PermissionDate = DateTime.Today;
            TimeFrom = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            TimeTo = TimeFrom;
            LoadData();
        }

        /// <summary>
        /// An opened request. It is loaded before the constructor returns, so the page and its
        /// workflow control bind to the stored values at once.
        /// </summary>
        public PermissionRequestViewModel(int requestID)
        {
            Initialize();
            IsEnabled = false;
            _requestID = requestID;
            _workflowID = AppSettings.workflowId;
            try
            {
                SetLists(_service.GetPermissionTypes().Result, _service.GetPermissionReasons().Result);
                var result = _service.OpenPermissionRequest(requestID).Result;

                PermissionTypeIndex = _permissionTypes.FindIndex(a => a.ID == result.PermissionType);
                ReasonIDIndex = _permissionReasons.FindIndex(a => a.ID == result.ReasonID);
                PermissionDate = result.PermissionDate.Date;
                TimeFrom = result.TimeFrom.HasValue ? result.TimeFrom.Value.TimeOfDay : TimeSpan.Zero;
                TimeTo = result.TimeTo.HasValue ? result.TimeTo.Value.TimeOfDay : TimeSpan.Zero;
                Remarks = result.Remarks;
                if (result.workflowId > 0)
                {
                    _workflowID = result.workflowId;
                }
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Input Error", AppResources.SomethingWentWrong, "OK");
            }
        }

        private void Initialize()
        {
            SendRequestCommand = new Command(SendRequest);
        }

        /// <summary>
        /// Keeps the server's lists for their IDs and shows their names in the current language.
        /// </summary>
        private void SetLists(List<PermissionType> types, List<PermissionReason> reasons)
        {
            _permissionTypes = types ?? new List<PermissionType>();
            _permissionReasons = reasons ?? new List<PermissionReason>();
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
            {
                PermissionTypeName = _permissionTypes.Select(a => a.EDescription).ToList();
                ReasonTypeName = _permissionReasons.Select(a => a.EDescription).ToList();
            }
            else
            {
                PermissionTypeName = _permissionTypes.Select(a => a.ADescription).ToList();
                ReasonTypeName = _permissionReasons.Select(a => a.ADescription).ToList();
            }
        }

        private async void LoadData()
        {
            await WhileBusy(async () =>
            {
                SetLists(await _service.GetPermissionTypes(), await _service.GetPermissionReasons());
            });
        }

        /// <summary>
        /// Checks the form; an empty result means it may be sent.
        /// </summary>
        private string Validate()
        {
            if (PermissionTypeIndex < 0)
            {
                return AppResources.ValidationPermissionType;
            }
            if (ReasonIDIndex < 0)
            {
                return AppResources.ValidationPermissionReason;
            }
            if (TimeTo <= TimeFrom)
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
                var permissionRequest = new Permission
                {
                    ID = _requestID,
                    EmployeeID = AppSettings.employeeNo,
                    PermissionType = _permissionTypes[PermissionTypeIndex].ID,
                    ReasonID = _permissionReasons[ReasonIDIndex].ID,
                    PermissionDate = PermissionDate.Date,
                    TimeFrom = PermissionDate.Date + TimeFrom,
                    TimeTo = PermissionDate.Date + TimeTo,
                    Remarks = Remarks,
                    workflowId = _workflowID
                };
                return _service.InsertPermissionRequest(permissionRequest);
            }, _requestID > 0);
            IsEnabled = true;
        }
    }
}
