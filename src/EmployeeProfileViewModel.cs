/*
 * Builds a read-only employee profile once, in the constructor, from AppSettings.employee. Text
 * fields come from the E-suffixed members when the layout is left-to-right and from the A-suffixed
 * members otherwise. EmployeeShortNo, the dates, the leave figures and ServiceYears are taken the
 * same way in both branches. Each Visible flag is true only when its text is non-empty, or for
 * EntitledLeave when the value is non-zero, so views can hide empty rows. The fields are plain
 * auto-properties that raise no change notifications, so only values set before the view binds are
 * shown.
 */
using LanleRa.Controls;
using Xamarin.Forms;

namespace LanleRa
{
    public class EmployeeProfileViewModel : ObservableObject
    {

        /// <summary>
        /// Filled from EmployeeShortNo in both layout directions.
        /// </summary>
        public string EmployeeNo { get; set; }

        public string FullName { get; set; }

        public string JobTitle { get; set; }

        public string Company { get; set; }

		/// <summary>
		/// OSDesc01 and OSDesc02 have no matching visibility flag, unlike the level descriptions.
		/// </summary>
		public string OSDesc01 { get; set; }

		public string LevelDesc01 { get; set; }

		public string OSDesc02 { get; set; }

		public string LevelDesc02 { get; set; }

		public string ContractType { get; set; }

        public string ContractStartDate { get; set; }

        public string ContractEndDate { get; set; }

        public string Grade { get; set; }

        public string Nationality { get; set; }

        public string Location { get; set; }

        public string JoiningDate { get; set; }

        /// <summary>
        /// Filled from LeaveDeservedBalance; a value of 0 hides the row.
        /// </summary>
        public int EntitledLeave { get; set; }

        public decimal AccumulatedBalance { get; set; }

        public string ServiceYears { get; set; }

		public string Qualification { get; set; }

		public bool JobTitleVisible { get; set; }

        public bool CompanyVisible { get; set; }

		public bool LevelDesc01Visible { get; set; }

		public bool LevelDesc02Visible { get; set; }

		public bool ContractTypeVisible { get; set; }

        public bool ContractStartDateVisible { get; set; }

        public bool ContractEndDateVisible { get; set; }

        public bool GradeVisible { get; set; }

        public bool NationalityVisible { get; set; }

        public bool LocationVisible { get; set; }

        public bool EntitledLeaveVisible { get; set; }

        public bool QualificationVisible { get; set; }

        public ImageSource EmployeePhoto { get; set; }

        private bool _IsBusy;

        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);

        }
        public EmployeeProfileViewModel() : base(true)
        {
            // The constructor is synchronous, so IsBusy is already false again by the time any
            // binding can read it.
            IsBusy = true;
            // A signed-in employee is required here; if AppSettings.employee is null, the first
            // member access below throws.
            var employeeModel = AppSettings.employee;
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
            {
                EmployeeNo = employeeModel.EmployeeShortNo;
                FullName = employeeModel.FullNameE;
                JobTitle = employeeModel.JobTitleE;
                Company = employeeModel.CompanyEName;
                OSDesc01 = employeeModel.OSEDesc01;
				LevelDesc01 = employeeModel.LevelEDesc01;
				OSDesc02 = employeeModel.OSEDesc02;
				LevelDesc02 = employeeModel.LevelEDesc02;
				ContractType = employeeModel.ContractTypeE;
                // Formatted as day/month/four-digit year, so day 5 of month 3 becomes "05/03/"
                // plus the year; a null date gives an empty string, which hides the row.
                ContractStartDate = employeeModel.ContractStartDate == null ? string.Empty : employeeModel.ContractStartDate.Value.Date.ToString("dd/MM/yyyy");
                ContractEndDate = employeeModel.ContractEndDate == null ? string.Empty : employeeModel.ContractEndDate.Value.Date.ToString("dd/MM/yyyy");
                Grade = employeeModel.GradeE;
                Nationality = employeeModel.NationalityE;
                Location = employeeModel.LocationE;
                // EmploymentDate is read as a non-nullable date, so the joining date is always
                // formatted and has no visibility flag.
                JoiningDate = employeeModel.EmploymentDate.Date.ToString("dd/MM/yyyy");
                EntitledLeave = employeeModel.LeaveDeservedBalance;
                AccumulatedBalance = employeeModel.AccumulatedBalance;
                ServiceYears = employeeModel.ServiceYears;
                Qualification = employeeModel.QualificationE;
            }
            else
            {
                EmployeeNo = employeeModel.EmployeeShortNo;
                FullName = employeeModel.FullNameA;
                JobTitle = employeeModel.JobTitleA;
                Company = employeeModel.CompanyAName;
				OSDesc01 = employeeModel.OSADesc01;
				LevelDesc01 = employeeModel.LevelADesc01;
				OSDesc02 = employeeModel.OSADesc02;
				LevelDesc02 = employeeModel.LevelADesc02;
				ContractType = employeeModel.ContractTypeA;
                ContractStartDate = employeeModel.ContractStartDate == null ? string.Empty : employeeModel.ContractStartDate.Value.Date.ToString("dd/MM/yyyy");
                ContractEndDate = employeeModel.ContractEndDate == null ? string.Empty : employeeModel.ContractEndDate.Value.Date.ToString("dd/MM/yyyy");
                Grade = employeeModel.GradeA;
                Nationality = employeeModel.NationalityA;
                Location = employeeModel.LocationA;
                JoiningDate = employeeModel.EmploymentDate.Date.ToString("dd/MM/yyyy");
                EntitledLeave = employeeModel.LeaveDeservedBalance;
                AccumulatedBalance = employeeModel.AccumulatedBalance;
                ServiceYears = employeeModel.ServiceYears;
                Qualification = employeeModel.QualificationA;
            }

            // The flags are computed after both branches, so they reflect whichever language's
            // text was chosen.
            JobTitleVisible = string.IsNullOrEmpty(JobTitle) ? false : true;
            CompanyVisible = string.IsNullOrEmpty(Company) ? false : true;
			LevelDesc01Visible = string.IsNullOrEmpty(LevelDesc01) ? false : true;
			LevelDesc02Visible = string.IsNullOrEmpty(LevelDesc02) ? false : true;
			ContractTypeVisible = string.IsNullOrEmpty(ContractType) ? false : true;
            ContractStartDateVisible = string.IsNullOrEmpty(ContractStartDate) ? false : true;
            ContractEndDateVisible = string.IsNullOrEmpty(ContractEndDate) ? false : true;
            GradeVisible = string.IsNullOrEmpty(Grade) ? false : true;
            NationalityVisible = string.IsNullOrEmpty(Nationality) ? false : true;
            LocationVisible = string.IsNullOrEmpty(Location) ? false : true;
            EntitledLeaveVisible = EntitledLeave == 0 ? false : true;
            QualificationVisible = string.IsNullOrEmpty(Qualification) ? false : true;
            // The factory opens a new MemoryStream over ImageByte each time the image is loaded; a
            // null byte array would throw only when the image is first read.
            EmployeePhoto = ImageSource.FromStream(() => { return new System.IO.MemoryStream(employeeModel.ImageByte); });

            IsBusy = false;
        }


    }
}
