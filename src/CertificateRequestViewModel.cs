using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Backs the certificate request form: a new request loads the employee's certificate types,
    /// an opened one is loaded from the server and shown read-only until it is edited. The chosen
    /// type brings its count, amount and the text the employee has to accept.
    /// </summary>
    public class CertificateRequestViewModel : RequestFormViewModel
    {
        #region Private Instances
        private List<string> _CertificateTypeName;

        private int _CertificateTypeIndex = -1;

        private int _CertificateNo;

        private string _CertificateToE;

        private string _CertificateToA;

        private string _Remarks;

        private decimal _Amount;

        private bool _TickAccept;

        private string _AcceptText;

        private List<CertificateType> _certificateTypes = new List<CertificateType>();

        private int _requestID;

        private int _workflowID;

        #endregion
        #region Methodes
        public ICommand SendRequestCommand { get; private set; }

        #endregion
        #region Properties

        public List<string> CertificateTypeName
        {
            get => _CertificateTypeName;
            set => SetProperty(ref _CertificateTypeName, value);
        }

        /// <summary>
        /// Choosing a type shows its count, amount and accept text, and asks for a new tick.
        /// </summary>
        public int CertificateTypeIndex
        {
            get => _CertificateTypeIndex;
            set
            {
                if (SetProperty(ref _CertificateTypeIndex, value) && value >= 0 && value < _certificateTypes.Count)
                {
                    CertificateNo = _certificateTypes[value].CertificateCount;
                    Amount = _certificateTypes[value].CerticateAmount;
                    AcceptText = _certificateTypes[value].AcceptText;
                    TickAccept = false;
                }
            }
        }

        public int CertificateNo
        {
            get => _CertificateNo;
            set => SetProperty(ref _CertificateNo, value);
        }

        public string CertificateToE
        {
            get => _CertificateToE;
            set => SetProperty(ref _CertificateToE, value);
        }

        public string CertificateToA
        {
            get => _CertificateToA;
            set => SetProperty(ref _CertificateToA, value);
        }

        public string Remarks
        {
            get => _Remarks;
            set => SetProperty(ref _Remarks, value);
        }

        public decimal Amount
        {
            get => _Amount;
            set => SetProperty(ref _Amount, value);
        }

        public bool TickAccept
        {
            get => _TickAccept;
            set => SetProperty(ref _TickAccept, value);
        }

        public string AcceptText
        {
            get => _AcceptText;
            set => SetProperty(ref _AcceptText, value);
        }

        #endregion

        public CertificateRequestViewModel()
        {
            Initialize();
            IsEnabled = true;
            LoadData();
        }

        /// <summary>
        /// An opened request. It is loaded before the constructor returns, so the page and its
        /// workflow control bind to the stored values at once.
        /// </summary>
        public CertificateRequestViewModel(int requestID)
        {
            Initialize();
            IsEnabled = false;
            _requestID = requestID;
            _workflowID = AppSettings.workflowId;
            try
            {
                SetTypes(_service.GetCertificateTypes(AppSettings.employeeNo).Result);
                var result = _service.OpenCertificateRequest(requestID).Result;

                CertificateTypeIndex = _certificateTypes.FindIndex(a => a.ID == result.CertificateTypeID);
                // The stored request keeps the figures it was sent with.
                CertificateNo = result.CertificateNo;
                Amount = result.Amount;
                TickAccept = result.TickAccept;
                CertificateToE = result.CertificateToE;
                CertificateToA = result.CertificateToA;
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
        /// Keeps the server's types for their IDs and figures, and shows their names in the
        /// current language.
        /// </summary>
        private void SetTypes(List<CertificateType> types)
        {
            _certificateTypes = types ?? new List<CertificateType>();
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
            {
                CertificateTypeName = _certificateTypes.Select(a => a.EDescription).ToList();
            }
            else
            {
                CertificateTypeName = _certificateTypes.Select(a => a.ADescription).ToList();
            }
        }

        private async void LoadData()
        {
            await WhileBusy(async () =>
            {
                SetTypes(await _service.GetCertificateTypes(AppSettings.employeeNo));
            });
        }

        /// <summary>
        /// Checks the form; an empty result means it may be sent.
        /// </summary>
        private string Validate()
        {
            if (CertificateTypeIndex < 0)
            {
                return AppResources.ValidationCertificateType;
            }
            if (!string.IsNullOrWhiteSpace(AcceptText) && !TickAccept)
            {
                return AppResources.ValidationTickAccept;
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
                var certificateRequest = new Certificate
                {
                    ID = _requestID,
                    EmployeeNo = AppSettings.employeeNo,
                    CertificateTypeID = _certificateTypes[CertificateTypeIndex].ID,
                    CertificateNo = CertificateNo,
                    CertificateToE = CertificateToE,
                    CertificateToA = CertificateToA,
                    Remarks = Remarks,
                    Amount = Amount,
                    TickAccept = TickAccept,
                    workflowId = _workflowID
                };
                return _service.InsertCertificateRequest(certificateRequest);
            }, _requestID > 0);
            IsEnabled = true;
        }
    }
}
