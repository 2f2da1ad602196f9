using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the request to the HR department: a new request loads the service types, an opened
    /// one is loaded from the server with its attachments and shown read-only until it is edited.
    /// </summary>
    public class OtherHumanResourceRequestViewModel : RequestFormViewModel
    {
        #region Private Instances
        private bool _IsImportant;

        private List<string> _RequestTypeIDName;

        private int _RequestTypeIDIndex = -1;

        private string _AdditionalInformation;

        private string _Remarks;

        private List<Attachment> _Attachments;

        private List<OtherHumanResourceType> _requestTypes = new List<OtherHumanResourceType>();

        private int _requestID;

        private int _workflowID;

        #endregion
        #region Methodes
        public ICommand SendRequestCommand { get; private set; }

        #endregion
        #region Properties

        public bool IsImportant
        {
            get => _IsImportant;
            set => SetProperty(ref _IsImportant, value);
        }

        public List<string> RequestTypeIDName
        {
            get => _RequestTypeIDName;
            set => SetProperty(ref _RequestTypeIDName, value);
        }

        public int RequestTypeIDIndex
        {
            get => _RequestTypeIDIndex;
            set => SetProperty(ref _RequestTypeIDIndex, value);
        }

        public string AdditionalInformation
        {
            get => _AdditionalInformation;
            set => SetProperty(ref _AdditionalInformation, value);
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

        #endregion

        public OtherHumanResourceRequestViewModel()
        {
            Initialize();
            IsEnabled = true;
            LoadData();
        }

        /// <summary>
        /// An opened request. It is loaded before the constructor returns, so the page can size
        /// its attachment list and the workflow control binds to the stored values at once.
        /// </summary>
        public OtherHumanResourceRequestViewModel(int requestID, int workflowID)
        {
            Initialize();
            IsEnabled = false;
            _requestID = requestID;
            _workflowID = workflowID;
            try
            {
                SetTypes(_service.GetOtherHumanResourceTypes().Result);
                var result = _service.OpenOtherHumanResourceRequest(requestID, workflowID).Result;

                IsImportant = result.IsImportant;
                RequestTypeIDIndex = _requestTypes.FindIndex(a => a.ID == result.RequestTypeID);
                AdditionalInformation = result.AdditionalInformation;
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
        /// Keeps the server's types for their IDs and shows their names in the current language.
        /// </summary>
        private void SetTypes(List<OtherHumanResourceType> types)
        {
            _requestTypes = types ?? new List<OtherHumanResourceType>();
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
            {
                RequestTypeIDName = _requestTypes.Select(a => a.EDescription).ToList();
            }
            else
            {
                RequestTypeIDName = _requestTypes.Select(a => a.ADescription).ToList();
            }
        }

        private async void LoadData()
        {
            await WhileBusy(async () =>
            {
                SetTypes(await _service.GetOtherHumanResourceTypes());
            });
        }

        /// <summary>
        /// Sends a new request, or the edited one when the page opened a stored request (its ID
        /// goes with it). The page shows no validation line, so a missing type is told in an
        /// alert. The server answers blank when it stores the request, and only then does the
        /// page leave; otherwise its answer is shown.
        /// </summary>
        private async void SendRequest()
        {
            if (RequestTypeIDIndex < 0)
            {
                await Application.Current.MainPage.DisplayAlert("Input Error", AppResources.ValidationRequestType, "OK");
                return;
            }

            IsEnabled = false;
            await Send(() =>
            {
                var humanResourceRequest = new OtherHumanResource
                {
                    ID = _requestID,
                    EmployeeNo = AppSettings.employeeNo,
                    RequestTypeID = _requestTypes[RequestTypeIDIndex].ID,
                    IsImportant = IsImportant,
                    AdditionalInformation = AdditionalInformation,
                    Attachments = Attachments,
                    Remarks = Remarks,
                    workflowId = _workflowID
                };
                return _service.InsertOtherHumanResourceRequest(humanResourceRequest);
            }, _requestID > 0);
            IsEnabled = true;
        }
    }
}
