/*
 * Holds an employee's profile: identifiers, names, job, company, organization and level
 * descriptions, contract, grade, nationality, location, employment date, leave figures, service
 * years, qualifications and an image as bytes. Most text fields come in E and A pairs.
 */
using System;

namespace LanleRa
{
    public class Employee
    {
        public Employee()
        {

        }
        public int UserID { get; set; }

        public int EmployeeNo { get; set; }
        /// <summary>
        /// A string here, while DelegatedEmployee and Requests declare EmployeeShortNo as int, so
        /// copying between them needs a conversion.
        /// </summary>
        public string EmployeeShortNo { get; set; }
        public string FullNameE { get; set; }
        public string FullNameA { get; set; }
        public string JobTitleE { get; set; }
        public string JobTitleA { get; set; }
        public string CompanyEName { get; set; }
        public string CompanyAName { get; set; }
        public string OSEDesc01 { get; set; }
        public string OSADesc01 { get; set; }
        public string LevelEDesc01 { get; set; }
        public string LevelADesc01 { get; set; }
        public string OSADesc02 { get; set; }
        public string OSEDesc02 { get; set; }
        public string LevelEDesc02 { get; set; }
        public string LevelADesc02 { get; set; }
        public string ContractTypeE { get; set; }
        public string ContractTypeA { get; set; }
        /// <summary>
        /// Contract dates are nullable and stay null when unknown, whereas EmploymentDate is not
        /// nullable and defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? ContractStartDate { get; set; }
        public DateTime? ContractEndDate { get; set; }
        public string GradeE { get; set; }
        public string GradeA { get; set; }
        public string NationalityE { get; set; }
        public string NationalityA { get; set; }
        public string LocationA { get; set; }
        public string LocationE { get; set; }
        public DateTime EmploymentDate { get; set; }
        /// <summary>
        /// The deserved balance is a whole int while the accumulated balance is a decimal.
        /// </summary>
        public int LeaveDeservedBalance { get; set; }
        public decimal AccumulatedBalance { get; set; }
        public string ServiceYears { get; set; }
        public string QualificationE { get; set; }
        public string QualificationA { get; set; }
        public byte[] ImageByte { get; set; }


    }
}
