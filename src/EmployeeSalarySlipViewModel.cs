/*
 * Fetches one month's salary slip for AppSettings.employeeNo and exposes its figures for binding.
 * SalaryMonth defaults to the current moment, and SendRequest sends it with the employee number
 * through DataService. The currency text and the addition and deduction lists come from the E or A
 * members of the result depending on layout direction; the numbers are copied unchanged. The
 * expiry dates become dd/MM/yyyy strings, or empty when null. List heights are then computed per
 * platform, and a non-blank Message in the result shows NotPosted instead of SalaryResult. Any
 * exception shows a generic alert, and IsBusy is cleared in finally.
 */
using LanleRa.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace LanleRa
{
    public class EmployeeSalarySlipViewModel : ObservableObject
    {
        #region  Private Instances
        private bool _IsBusy;

        /// <summary>
        /// After a request, SalaryResult and NotPosted are opposites; both start false, so nothing
        /// is shown before the first request.
        /// </summary>
        private bool _SalaryResult;

        private bool _NotPosted;

        private DateTime _SalaryMonth;

        /// <summary>
        /// These nullable values are copied as they come back and may stay null.
        /// </summary>
        private decimal? _BasicSalaryType;

        private decimal? _AllowancesSalaryType;

        private int? _NoOfPaidDays;

        private int  _NoOfUnpaidDays;
        /// <summary>
        /// Copied directly from the result, like the paid and unpaid day counts.
        /// </summary>
        private int _WorkingUnSettledSalaryDays;

		private decimal _AdvancedAmount;

		private string _CurrencyDescription;

		private List<SalarySlipType> _SalarySlipAddition;

		private decimal _TotalAdditions;

		private List<SalarySlipType> _SalarySlipDeduction;

		private decimal _TotalDeductions;

		private decimal _NetSalary;

		/// <summary>
		/// Holds either a dd/MM/yyyy string or an empty string, never null after a request.
		/// </summary>
		private string _PassportExpiryDate;

		private decimal _LeaveBalanceAtMonthEnd;

		private string _ResidencyExpiryDate;

		private DataService _service;

        /// <summary>
        /// Heights for the addition and deduction lists; each keeps its previous value when its
        /// list comes back null.
        /// </summary>
        private int _AdditionsSize;

		private int _DeductionSize;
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

        public decimal? BasicSalaryType
        {

            get => _BasicSalaryType;
            set => SetProperty(ref _BasicSalaryType, value);

        }

        public decimal? AllowancesSalaryType
        {

            get => _AllowancesSalaryType;
            set => SetProperty(ref _AllowancesSalaryType, value);

        }

        public int? NoOfPaidDays
        {

            get => _NoOfPaidDays;
            set => SetProperty(ref _NoOfPaidDays, value);

        }

        public int NoOfUnpaidDays
        {

            get => _NoOfUnpaidDays;
            set => SetProperty(ref _NoOfUnpaidDays, value);

        }

        public int WorkingUnSettledSalaryDays
        {

            get => _WorkingUnSettledSalaryDays;
            set => SetProperty(ref _WorkingUnSettledSalaryDays, value);

        }

        public decimal AdvancedAmount
        {

            get => _AdvancedAmount;
            set => SetProperty(ref _AdvancedAmount, value);

        }

        public string CurrencyDescription
        {

            get => _CurrencyDescription;
            set => SetProperty(ref _CurrencyDescription, value);

        }

        public List<SalarySlipType> SalarySlipAddition
        {

            get => _SalarySlipAddition;
            set => SetProperty(ref _SalarySlipAddition, value);

        }

        public decimal TotalAdditions
        {

            get => _TotalAdditions;
            set => SetProperty(ref _TotalAdditions, value);

        }

        public List<SalarySlipType> SalarySlipDeduction
        {

            get => _SalarySlipDeduction;
            set => SetProperty(ref _SalarySlipDeduction, value);

        }

        public decimal TotalDeductions
        {

            get => _TotalDeductions;
            set => SetProperty(ref _TotalDeductions, value);

        }

        public bool SalaryResult
        {

            get => _SalaryResult;
            set => SetProperty(ref _SalaryResult, value);

        }

        public bool NotPosted
        {

            get => _NotPosted;
            set => SetProperty(ref _NotPosted, value);

        }

        public int AdditionsSize
        {

            get => _AdditionsSize;
            set => SetProperty(ref _AdditionsSize, value);

        }

        public int DeductionSize
        {

            get => _DeductionSize;
            set => SetProperty(ref _DeductionSize, value);

        }

        public decimal NetSalary
        {

            get => _NetSalary;
            set => SetProperty(ref _NetSalary, value);

        }

        public string PassportExpiryDate
        {

            get => _PassportExpiryDate;
            set => SetProperty(ref _PassportExpiryDate, value);

        }

        public decimal LeaveBalanceAtMonthEnd
        {

            get => _LeaveBalanceAtMonthEnd;
            set => SetProperty(ref _LeaveBalanceAtMonthEnd, value);

        }

        public string ResidencyExpiryDate 
        {

            get => _ResidencyExpiryDate ;
            set => SetProperty(ref _ResidencyExpiryDate , value);

        }

        public DateTime SalaryMonth
        {

            get => _SalaryMonth;
            set => SetProperty(ref _SalaryMonth, value);

        }

        /// <summary>
        /// A fixed range from year 2000 to the end of 2050; SendRequest does not check SalaryMonth
        /// against it.
        /// </summary>
        public DateTime MinimumDate { get; } = new DateTime(2000, 01, 01);
        public DateTime MaximumDate { get; } = new DateTime(2050, 12, 31);

        #endregion

        public EmployeeSalarySlipViewModel() : base(true)
        {
            IsBusy = false;
            // DateTime.Now includes the time of day, and that full value is what goes into the
            // request.
            SalaryMonth = DateTime.Now;
            NotPosted = false;
            SalaryResult = false;
            _service = new DataService();
            SendRequestCommand = new Command(SendRequest);
        }

        private async void SendRequest()
        {
            try
            {
                IsBusy = true;
                var salarySlipRequest = new SalarySlip
                {
                    EmployeeNo = AppSettings.employeeNo,
                    SalaryMonth = SalaryMonth
                };
                // A null result makes the first member access below throw, which ends in the catch
                // block's alert.
                var result = await _service.GetSalarySlip(salarySlipRequest);


                if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
                {

					CurrencyDescription = result.CurrencyEDescription;
					SalarySlipAddition = result.SalarySlipAdditionE;
                    SalarySlipDeduction = result.SalarySlipDeductionE;
				}
                else
                {
					CurrencyDescription = result.CurrencyADescription;
					SalarySlipAddition = result.SalarySlipAdditionA;
                    SalarySlipDeduction = result.SalarySlipDeductionA;
                }

                // These numeric fields are the same in both layout directions and are copied
                // regardless of Message.
                BasicSalaryType = result.BasicSalaryType;
                AllowancesSalaryType = result.AllowancesSalaryType;
                NoOfPaidDays = result.NoOfPaidDays;
                NoOfUnpaidDays = result.NoOfUnpaidDays;
                 WorkingUnSettledSalaryDays = result.WorkingUnSettledSalaryDays;
                AdvancedAmount = result.AdvancedAmount;
				TotalAdditions = result.TotalAdditions;
				TotalDeductions = result.TotalDeductions;
				NetSalary = result.NetSalary;
                // A null expiry date becomes an empty string; a value with day 7 of month 11
                // becomes "07/11/" followed by its year.
                PassportExpiryDate =result.PassportExpiryDate == null ? string.Empty : result.PassportExpiryDate.Value.Date.ToString("dd/MM/yyyy");
				LeaveBalanceAtMonthEnd = result.LeaveBalanceAtMonthEnd;
                ResidencyExpiryDate = result.ResidencyExpiryDate == null ? string.Empty : result.ResidencyExpiryDate.Value.Date.ToString("dd/MM/yyyy");


				if (SalarySlipAddition!=null)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // For example, 4 additions give 88 + 20 × 4 = 168 on iOS, and 95 + 25
                            // × 4 = 195 on other platforms.
                            AdditionsSize = 88 + (20 * SalarySlipAddition.Count);
                            break;
                        default:
                            AdditionsSize = 95 + (25 * SalarySlipAddition.Count);
                            break;
                    }
                }

				if (SalarySlipDeduction != null)
				{
					switch (Device.RuntimePlatform)
					{
						case Device.iOS:
							// Deductions use the same constants as additions, so 2 rows give 128
							// on iOS and 145 elsewhere.
							DeductionSize = 88 + (20 * SalarySlipDeduction.Count);
							break;
						default:
							DeductionSize = 95 + (25 * SalarySlipDeduction.Count);
							break;
					}
				}

			
                // IsBusy is cleared here before the result flags change, and again in finally for
                // the failure path.
                IsBusy = false;

                // A blank Message marks the slip as available. Any text sets NotPosted, but the
                // figures copied above stay in place either way.
                if (string.IsNullOrWhiteSpace(result.Message))
                {
                    SalaryResult= true;
                    NotPosted = false;
                }
                else
                {
                    SalaryResult = false;
                    NotPosted = true;
                }
            }
            catch (Exception e)
            {
                // The result flags keep whatever values they had before this request.
                await Application.Current.MainPage.DisplayAlert("Input error", "Something went wrong", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
