// Stand-in for the company directory and the company HR server: the seed data, the stored requests and the HR rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LanleRa;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HrServer
{
    /// <summary>What seed.json holds; the lookups are the app's own model classes.</summary>
    public class Seed
    {
        public List<Company> Companies { get; set; }
        public Dictionary<int, bool> SiteMap { get; set; }
        public List<DayOfWeek> WeeklyHolidays { get; set; }
        public List<Holiday> OfficialHolidays { get; set; }
        /// <summary>Workflow type id to its English and Arabic name.</summary>
        public Dictionary<int, string[]> WorkflowTypes { get; set; }
        public LeaveRule LeaveRule { get; set; }
        public int SickLeaveEntitlement { get; set; }
        public double MaxPermissionHoursPerMonth { get; set; }
        public string[] Currency { get; set; }
        public List<OtherLeaveType> OtherLeaveTypes { get; set; }
        public List<PermissionType> PermissionTypes { get; set; }
        public List<PermissionReason> PermissionReasons { get; set; }
        public List<OfficialDutyType> OfficialDutyTypes { get; set; }
        public List<OfficialDutyReason> OfficialDutyReasons { get; set; }
        /// <summary>CertificateCount here is the number of copies allowed a year.</summary>
        public List<CertificateType> CertificateTypes { get; set; }
        public List<OtherHumanResourceType> OtherHumanResourceTypes { get; set; }
        public List<WorkflowAction> WorkflowActions { get; set; }
        public List<SeedEmployee> Employees { get; set; }
        public List<SeedSlip> SalarySlips { get; set; }
        public List<SeedRequest> Requests { get; set; }
    }

    public class Holiday
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string NameE { get; set; }
        public string NameA { get; set; }
    }

    public class SeedLine
    {
        public string NameE { get; set; }
        public string NameA { get; set; }
        public decimal Amount { get; set; }
        public string Remarks { get; set; }
    }

    public class SeedEmployee
    {
        public Employee Profile { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>The approver of the employee's requests; 0 sends them to the employee himself.</summary>
        public int ManagerNo { get; set; }
        public bool IsFemale { get; set; }
        /// <summary>Annual leave days a year, accrued day by day from OpeningDate on top of OpeningBalance.</summary>
        public double AnnualEntitlement { get; set; }
        public double OpeningBalance { get; set; }
        public DateTime OpeningDate { get; set; }
        public decimal BasicSalary { get; set; }
        public List<SeedLine> Allowances { get; set; }
        public decimal InsuranceRate { get; set; }
        public DateTime? PassportExpiryDate { get; set; }
        public DateTime? ResidencyExpiryDate { get; set; }
        /// <summary>Start and end ("08:00") of each work period of a day.</summary>
        public List<string[]> Shifts { get; set; }
        /// <summary>Punch times ("07:58") by day ("2026-11-01").</summary>
        public Dictionary<string, List<string>> Punches { get; set; }

        public int No => Profile.EmployeeNo;
        public decimal AllowancesTotal => Allowances.Sum(a => a.Amount);
    }

    public class SeedSlip
    {
        public int EmployeeNo { get; set; }
        public DateTime SalaryMonth { get; set; }
        public int NoOfUnpaidDays { get; set; }
        public int WorkingUnSettledSalaryDays { get; set; }
        public decimal AdvancedAmount { get; set; }
        public List<SeedLine> Additions { get; set; }
        public List<SeedLine> Deductions { get; set; }
    }

    public class SeedRequest
    {
        public int Type { get; set; }
        public int EmployeeNo { get; set; }
        public int Status { get; set; }
        public DateTime RequestDate { get; set; }
        public string ApproverRemarks { get; set; }
        public string SubTypeE { get; set; }
        public string SubTypeA { get; set; }
        public JObject Model { get; set; }
    }

    public class Step
    {
        public int EmployeeNo { get; set; }
        public bool Approver { get; set; }
        public int StatusID { get; set; }
        public DateTime? RequestDate { get; set; }
        public DateTime? ActionDate { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>A request with its workflow. Days holds the working days of a leave, the hours of a permission
    /// and the copies of a certificate.</summary>
    public class StoredRequest
    {
        public int RequestID { get; set; }
        public int WorkflowID { get; set; }
        public int ApplicationNo { get; set; }
        public int Type { get; set; }
        public int EmployeeNo { get; set; }
        public int Status { get; set; }
        public DateTime RequestDate { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public double Days { get; set; }
        public int SubTypeID { get; set; }
        public string SubTypeE { get; set; }
        public string SubTypeA { get; set; }
        public object Model { get; set; }
        public List<Step> Steps { get; set; } = new List<Step>();
    }

    /// <summary>What the app told the server about a user: the device token and the language.</summary>
    public class UserSession
    {
        public string DeviceToken { get; set; }
        public bool? IsEnglishLanguage { get; set; }
        public int Logins { get; set; }
        public int LanguageUpdates { get; set; }
        public int TokenDeletes { get; set; }
    }

    public class Store
    {
        public const int Pending = 1, Approved = 2, Rejected = 3, Returned = 4, Cancelled = 5, Submitted = 6, Updated = 7, Resubmitted = 8;

        public static readonly Dictionary<int, string[]> Statuses = new Dictionary<int, string[]>
        {
            [Pending] = new[] { "Pending", "قيد الانتظار" },
            [Approved] = new[] { "Approved", "موافق عليه" },
            [Rejected] = new[] { "Rejected", "مرفوض" },
            [Returned] = new[] { "Returned", "معاد" },
            [Cancelled] = new[] { "Cancelled", "ملغى" },
            [Submitted] = new[] { "Submitted", "مقدم" },
            [Updated] = new[] { "Updated", "معدل" },
            [Resubmitted] = new[] { "Resubmitted", "أعيد تقديمه" }
        };

        /// <summary>The request types the app sends, by workflow type id; any other type only comes from the seed.</summary>
        static readonly Dictionary<int, Type> Models = new Dictionary<int, Type>
        {
            [1] = typeof(AnnualLeave), [2] = typeof(SickLeave), [3] = typeof(OtherLeave), [21] = typeof(Permission),
            [32] = typeof(OtherHumanResource), [43] = typeof(OfficialDuty), [54] = typeof(Certificate), [65] = typeof(TrxAttendance)
        };

        public Seed Seed { get; }
        public List<StoredRequest> Requests { get; } = new List<StoredRequest>();
        /// <summary>By UserID.</summary>
        public Dictionary<int, UserSession> Sessions { get; } = new Dictionary<int, UserSession>();
        int lastRequestId = 100, lastWorkflowId = 5000, lastApplicationNo = 26000, lastAttachmentId;

        public Store(string seedPath)
        {
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            foreach (var q in Seed.Requests)
            {
                var model = Models.TryGetValue(q.Type, out var type) ? q.Model.ToObject(type) : q.Model;
                var d = new StoredRequest { Type = q.Type, EmployeeNo = q.EmployeeNo, Model = model, SubTypeE = q.SubTypeE, SubTypeA = q.SubTypeA };
                Check(Employee(q.EmployeeNo), d, 0, false); // past requests are stored as they were decided
                var r = Save(null, d, q.RequestDate);
                if (q.Status != Pending)
                {
                    var step = r.Steps.Last();
                    step.StatusID = r.Status = q.Status;
                    step.ActionDate = q.RequestDate.AddDays(1);
                    step.Remarks = q.ApproverRemarks;
                }
            }
        }

        #region People

        public SeedEmployee Employee(int employeeNo) => Seed.Employees.FirstOrDefault(e => e.No == employeeNo);

        public SeedEmployee ByUser(int userId) => Seed.Employees.FirstOrDefault(e => e.Profile.UserID == userId);

        UserSession Session(int userId) => Sessions.TryGetValue(userId, out var s) ? s : Sessions[userId] = new UserSession();

        /// <summary>Signs in by user name or employee number; a wrong pair answers EmployeeNo 0.</summary>
        public Employee Login(User user)
        {
            var name = user?.UserName?.Trim();
            var e = Seed.Employees.FirstOrDefault(x => name != null && x.Password == user.Password
                && (string.Equals(x.UserName, name, StringComparison.OrdinalIgnoreCase) || x.Profile.EmployeeShortNo == name));
            if (e == null)
            {
                return new Employee();
            }
            var session = Session(e.Profile.UserID);
            session.DeviceToken = user.DeviceToken;
            session.IsEnglishLanguage = user.IsEnglishLanguage;
            session.Logins++;
            var profile = JsonConvert.DeserializeObject<Employee>(JsonConvert.SerializeObject(e.Profile));
            profile.LeaveDeservedBalance = (int)e.AnnualEntitlement;
            profile.AccumulatedBalance = (decimal)AnnualBalance(e, DateTime.Today);
            profile.ServiceYears = ((DateTime.Today - profile.EmploymentDate.Date).TotalDays / 365.25).ToString("0.0", CultureInfo.InvariantCulture);
            return profile;
        }

        /// <summary>The app sends the UserID as the user name of the language and token calls.</summary>
        public bool UpdateLanguage(User user)
        {
            if (!int.TryParse(user?.UserName, out var userId) || ByUser(userId) == null)
            {
                return false;
            }
            var session = Session(userId);
            session.IsEnglishLanguage = user.IsEnglishLanguage;
            session.LanguageUpdates++;
            return true;
        }

        public bool DeleteToken(User user)
        {
            if (!int.TryParse(user?.UserName, out var userId) || ByUser(userId) == null)
            {
                return false;
            }
            var session = Session(userId);
            session.DeviceToken = null;
            session.TokenDeletes++;
            return true;
        }

        public string[] Name(int employeeNo)
        {
            var e = Employee(employeeNo);
            return new[] { e?.Profile.FullNameE ?? employeeNo.ToString(), e?.Profile.FullNameA ?? employeeNo.ToString() };
        }

        #endregion

        #region Calendar and balances

        static double Round(double value) => Math.Round(value, 2);

        bool IsWeekly(DateTime day) => Seed.WeeklyHolidays.Contains(day.DayOfWeek);

        bool IsOfficial(DateTime day) => Seed.OfficialHolidays.Any(h => day.Date >= h.DateFrom.Date && day.Date <= h.DateTo.Date);

        public bool IsWorkingDay(DateTime day) => !IsWeekly(day) && !IsOfficial(day);

        public DateTime LastWorkingDay(DateTime before)
        {
            var day = before.Date.AddDays(-1);
            while (!IsWorkingDay(day)) day = day.AddDays(-1);
            return day;
        }

        public DateTime ReturnDate(DateTime after)
        {
            var day = after.Date.AddDays(1);
            while (!IsWorkingDay(day)) day = day.AddDays(1);
            return day;
        }

        static bool Counts(StoredRequest r, bool approvedOnly) => approvedOnly ? r.Status == Approved : r.Status == Pending || r.Status == Approved || r.Status == Returned;

        /// <summary>Days of the employee's requests of a type (and sub type) starting in a year (0: any) and by a date.</summary>
        double Booked(int employeeNo, int type, int subType, int year, int excludeWorkflow, bool approvedOnly, DateTime? startedBy = null) =>
            Requests.Where(r => r.EmployeeNo == employeeNo && r.Type == type && r.WorkflowID != excludeWorkflow && Counts(r, approvedOnly)
                && (subType == 0 || r.SubTypeID == subType) && (year == 0 || r.From?.Year == year) && (startedBy == null || r.From <= startedBy))
                .Sum(r => r.Days);

        public double Accrued(SeedEmployee e, DateTime asOf) =>
            e.OpeningBalance + e.AnnualEntitlement * Math.Max(0, (asOf.Date - e.OpeningDate.Date).Days + 1) / 365.0;

        /// <summary>Accrued annual leave less the approved annual leave begun by that day.</summary>
        public double AnnualBalance(SeedEmployee e, DateTime asOf) => Round(Accrued(e, asOf) - Booked(e.No, 1, 0, 0, 0, true, asOf.Date));

        bool Applies(SeedEmployee e, OtherLeaveType t) => e.IsFemale ? t.ForFemale : t.ForMale;

        /// <summary>Sets From, To and the working days of d; to before from with days given counts that many working days on.</summary>
        string Span(StoredRequest d, DateTime from, DateTime to, int days, int excludeWorkflow, out int weekly, out int official)
        {
            weekly = official = 0;
            if (from == default)
            {
                return "Please choose Date From";
            }
            from = from.Date;
            to = to.Date;
            if (to < from && days > 0)
            {
                to = from.AddDays(-1);
                for (int n = 0; n < days;)
                {
                    to = to.AddDays(1);
                    if (IsWorkingDay(to)) n++;
                }
            }
            if (to < from)
            {
                return "Date To must be after Date From";
            }
            for (var day = from; day <= to; day = day.AddDays(1))
            {
                if (IsWeekly(day)) weekly++;
                else if (IsOfficial(day)) official++;
            }
            d.From = from;
            d.To = to;
            d.Days = (to - from).Days + 1 - weekly - official;
            if (d.Days == 0)
            {
                return "The chosen days are all holidays";
            }
            var overlap = Requests.FirstOrDefault(r => r.EmployeeNo == d.EmployeeNo && r.WorkflowID != excludeWorkflow && r.Type <= 3
                && Counts(r, false) && r.From <= to && r.To >= from);
            return overlap == null ? null : $"The dates overlap with request no. {overlap.ApplicationNo}";
        }

        #endregion

        #region Checks of each request type

        static List<string> Names(string english, string arabic) => new List<string> { english, arabic };

        /// <summary>Works out the figures of a request into its model and d; answers the error text, or null when it fits.</summary>
        public string Check(SeedEmployee e, StoredRequest d, int excludeWorkflow, bool insert)
        {
            if (e == null)
            {
                return "Unknown employee";
            }
            switch (d.Model)
            {
                case AnnualLeave m: return CheckAnnual(e, m, d, excludeWorkflow, insert);
                case SickLeave m: return CheckSick(e, m, d, excludeWorkflow);
                case OtherLeave m: return CheckOther(e, m, d, excludeWorkflow);
                case Permission m: return CheckPermission(e, m, d, excludeWorkflow);
                case OfficialDuty m: return CheckDuty(m, d);
                case Certificate m: return CheckCertificate(e, m, d, excludeWorkflow);
                case OtherHumanResource m: return CheckHumanResource(m, d);
                case TrxAttendance m: return CheckAttendance(m, d);
                default: return null;
            }
        }

        string CheckAnnual(SeedEmployee e, AnnualLeave m, StoredRequest d, int excludeWorkflow, bool insert)
        {
            var rule = Seed.LeaveRule;
            var error = Span(d, m.DateFrom, m.DateTo, rule.NoOfDays ? m.RequestedDays : 0, excludeWorkflow, out var weekly, out var official);
            if (error != null)
            {
                return error;
            }
            int days = (int)d.Days;
            m.DateFrom = d.From.Value;
            m.DateTo = d.To.Value;
            m.LastWorkingDay = LastWorkingDay(m.DateFrom);
            m.ReturnDate = m.DutyResumeDate = ReturnDate(m.DateTo);
            m.NumberOfDays = (m.DateTo - m.DateFrom).Days + 1;
            m.TotalWeeklyHolidays = weekly;
            m.TotalOfficailHolidays = official;
            m.RequestedDays = m.TotalNoOfDays = m.NetPaidDays = days;
            m.UnpaidDays = 0;
            m.IsPaidLeave = true;
            var booked = Booked(e.No, 1, 0, 0, excludeWorkflow, false);
            m.Entitlement = e.AnnualEntitlement;
            m.AnnualLeaveBalance = Round(Accrued(e, m.DateFrom) - booked);
            m.FullYearBalance = Round(Accrued(e, new DateTime(m.DateFrom.Year, 12, 31)) - booked);
            m.Balance = (int)Math.Floor(m.AnnualLeaveBalance);
            var available = m.UseFullYearBalance ? m.FullYearBalance : m.AnnualLeaveBalance;
            m.RemainingBalance = Round(available - days);
            m.TotalLeaveAmount = (double)Math.Round(e.BasicSalary / 30 * days, 2);
            m.TotalAdditions = (double)Math.Round(e.AllowancesTotal / 30 * days, 2);
            m.TotalDeductions = Round(m.TotalLeaveAmount * (double)e.InsuranceRate);
            m.TotalPaidAmount = Round(m.TotalLeaveAmount + m.TotalAdditions - m.TotalDeductions);
            d.SubTypeE = Seed.WorkflowTypes[1][0];
            d.SubTypeA = Seed.WorkflowTypes[1][1];
            if (m.UseFullYearBalance && !rule.AllowUsingYearEndBalanceESS)
            {
                return "The year-end balance may not be used";
            }
            if (m.IsLeaveExtension)
            {
                // The app shows the extended leave's number and does not let it be typed: without one, the approved
                // leave that ends just before DateFrom is the one extended.
                var extended = Requests.FirstOrDefault(r => r.Type == 1 && r.EmployeeNo == e.No && r.Status == Approved
                    && (m.LeaveExtensionNo != 0 ? r.ApplicationNo == m.LeaveExtensionNo : ReturnDate(r.To.Value) == m.DateFrom));
                if (extended == null)
                {
                    return m.LeaveExtensionNo != 0 ? $"Approved leave no. {m.LeaveExtensionNo} was not found" : "No approved leave ends just before this one";
                }
                m.LeaveExtensionNo = extended.ApplicationNo;
                if (ReturnDate(extended.To.Value) != m.DateFrom)
                {
                    return $"An extension must start on {ReturnDate(extended.To.Value):dd/MM/yyyy}";
                }
                if (days > rule.MaxAllowedDaysForLeaveExtension)
                {
                    return $"An extension may not exceed {rule.MaxAllowedDaysForLeaveExtension} days";
                }
            }
            if (days > available)
            {
                return $"Requested days exceed the balance ({available:0.##} days)";
            }
            if (insert && rule.RequireMobileInESS && string.IsNullOrWhiteSpace(m.Mobile))
            {
                return "Mobile number is required";
            }
            if (insert && rule.RequireDelegatedEmployee && (Employee(m.DelegatedEmployeeNo) == null || m.DelegatedEmployeeNo == e.No))
            {
                return "Please choose a delegated employee";
            }
            return null;
        }

        string CheckSick(SeedEmployee e, SickLeave m, StoredRequest d, int excludeWorkflow)
        {
            if (m.TotalNoOfDays <= 0 && m.DateTo < m.DateFrom)
            {
                return "Please enter the number of days";
            }
            var to = m.TotalNoOfDays > 0 ? m.DateFrom.Date.AddDays(m.TotalNoOfDays - 1) : m.DateTo;
            var error = Span(d, m.DateFrom, to, 0, excludeWorkflow, out _, out _);
            if (error != null)
            {
                return error;
            }
            m.DateFrom = d.From.Value;
            m.DateTo = d.To.Value;
            m.TotalNoOfDays = (m.DateTo - m.DateFrom).Days + 1;
            m.RequestedDays = (int)d.Days;
            m.LastWorkingDate = LastWorkingDay(m.DateFrom);
            m.DateReturn = m.DutyResumeDate = ReturnDate(m.DateTo);
            d.SubTypeE = Seed.WorkflowTypes[2][0];
            d.SubTypeA = Seed.WorkflowTypes[2][1];
            var left = Seed.SickLeaveEntitlement - Booked(e.No, 2, 0, m.DateFrom.Year, excludeWorkflow, false);
            return m.RequestedDays > left ? $"Requested days exceed the balance ({left} days)" : null;
        }

        string CheckOther(SeedEmployee e, OtherLeave m, StoredRequest d, int excludeWorkflow)
        {
            var type = Seed.OtherLeaveTypes.FirstOrDefault(t => t.LeaveTypeID == m.LeaveTypeID);
            if (type == null)
            {
                return "Please choose a leave type";
            }
            if (!Applies(e, type))
            {
                return "This leave type does not apply to the employee";
            }
            var error = Span(d, m.DateFrom, m.DateTo, 0, excludeWorkflow, out _, out _);
            if (error != null)
            {
                return error;
            }
            m.DateFrom = d.From.Value;
            m.DateTo = d.To.Value;
            m.TotalNoOfDays = (int)d.Days;
            m.LastWorkingDay = LastWorkingDay(m.DateFrom);
            m.ReturnDate = ReturnDate(m.DateTo);
            m.Entitlement = type.Entitlement;
            m.Balance = type.Entitlement - (int)Booked(e.No, 3, type.LeaveTypeID, m.DateFrom.Year, excludeWorkflow, false);
            m.LeaveType = Names(type.EDescription, type.ADescription);
            d.SubTypeID = type.LeaveTypeID;
            d.SubTypeE = type.EDescription;
            d.SubTypeA = type.ADescription;
            return m.TotalNoOfDays > m.Balance ? $"Requested days exceed the balance ({m.Balance} days)" : null;
        }

        string CheckPermission(SeedEmployee e, Permission m, StoredRequest d, int excludeWorkflow)
        {
            var type = Seed.PermissionTypes.FirstOrDefault(t => t.ID == m.PermissionType);
            var reason = Seed.PermissionReasons.FirstOrDefault(t => t.ID == m.ReasonID);
            if (type == null)
            {
                return "Please choose a permission type";
            }
            if (reason == null)
            {
                return "Please choose a reason";
            }
            if (m.PermissionDate == default)
            {
                return "Please choose the permission date";
            }
            if (m.TimeFrom == null || m.TimeTo == null)
            {
                return "Please enter Time From and Time To";
            }
            var from = m.PermissionDate.Date + m.TimeFrom.Value.TimeOfDay;
            var to = m.PermissionDate.Date + m.TimeTo.Value.TimeOfDay;
            if (to <= from)
            {
                return "Time To must be after Time From";
            }
            if (!IsWorkingDay(from))
            {
                return "The permission date is a holiday";
            }
            m.PermissionDate = from.Date;
            m.TimeFrom = from;
            m.TimeTo = to;
            m.PermissionTypeName = Names(type.EDescription, type.ADescription);
            m.ReasonTypeName = Names(reason.EDescription, reason.ADescription);
            d.From = from;
            d.To = to;
            d.Days = (to - from).TotalHours;
            d.SubTypeID = type.ID;
            d.SubTypeE = type.EDescription;
            d.SubTypeA = type.ADescription;
            var used = Requests.Where(r => r.Type == 21 && r.EmployeeNo == e.No && r.WorkflowID != excludeWorkflow && Counts(r, false)
                && r.From?.Year == from.Year && r.From?.Month == from.Month).Sum(r => r.Days);
            return used + d.Days > Seed.MaxPermissionHoursPerMonth
                ? $"Permissions may not exceed {Seed.MaxPermissionHoursPerMonth} hours a month ({used:0.##} hours used)" : null;
        }

        string CheckDuty(OfficialDuty m, StoredRequest d)
        {
            var type = Seed.OfficialDutyTypes.FirstOrDefault(t => t.ID == m.PermissionType);
            var reason = Seed.OfficialDutyReasons.FirstOrDefault(t => t.ID == m.ReasonID);
            if (type == null)
            {
                return "Please choose an official duty type";
            }
            if (reason == null)
            {
                return "Please choose a reason";
            }
            if (m.PermissionDate == default)
            {
                return "Please choose Date From";
            }
            if (m.PermissionDateTo.Date < m.PermissionDate.Date)
            {
                return "Date To must be after Date From";
            }
            if (m.TimeFrom != null && m.TimeTo != null && m.PermissionDateTo.Date == m.PermissionDate.Date && m.TimeTo.Value.TimeOfDay <= m.TimeFrom.Value.TimeOfDay)
            {
                return "Time To must be after Time From";
            }
            m.OfficialDutyTypeName = Names(type.EDescription, type.ADescription);
            m.ReasonTypeName = Names(reason.EDescription, reason.ADescription);
            d.From = m.PermissionDate.Date;
            d.To = m.PermissionDateTo.Date;
            d.Days = (d.To.Value - d.From.Value).Days + 1;
            d.SubTypeID = type.ID;
            d.SubTypeE = type.EDescription;
            d.SubTypeA = type.ADescription;
            return null;
        }

        /// <summary>Copies of a certificate type the employee may still ask for this year.</summary>
        public int CertificatesLeft(int employeeNo, CertificateType type, int excludeWorkflow) =>
            type.CertificateCount - (int)Requests.Where(r => r.Type == 54 && r.EmployeeNo == employeeNo && r.SubTypeID == type.ID
                && r.WorkflowID != excludeWorkflow && Counts(r, false) && r.RequestDate.Year == DateTime.Today.Year).Sum(r => r.Days);

        string CheckCertificate(SeedEmployee e, Certificate m, StoredRequest d, int excludeWorkflow)
        {
            var type = Seed.CertificateTypes.FirstOrDefault(t => t.ID == m.CertificateTypeID);
            if (type == null)
            {
                return "Please choose a certificate type";
            }
            // The form shows CertificateNo (the copies still allowed, from certificateTypes) and the type's amount, and
            // lets the employee change neither: a request is one copy at that amount.
            m.Amount = type.CerticateAmount;
            m.CertificateTypeName = Names(type.EDescription, type.ADescription);
            d.Days = 1;
            d.SubTypeID = type.ID;
            d.SubTypeE = type.EDescription;
            d.SubTypeA = type.ADescription;
            if (CertificatesLeft(e.No, type, excludeWorkflow) < 1)
            {
                return "You may ask for no more copies of this certificate this year";
            }
            return !string.IsNullOrEmpty(type.AcceptText) && !m.TickAccept ? "Please accept the terms" : null;
        }

        string CheckHumanResource(OtherHumanResource m, StoredRequest d)
        {
            var type = Seed.OtherHumanResourceTypes.FirstOrDefault(t => t.ID == m.RequestTypeID);
            if (type == null)
            {
                return "Please choose a request type";
            }
            m.RequestTypeIDName = Names(type.EDescription, type.ADescription);
            d.SubTypeID = type.ID;
            d.SubTypeE = type.EDescription;
            d.SubTypeA = type.ADescription;
            return null;
        }

        string CheckAttendance(TrxAttendance m, StoredRequest d)
        {
            if (m.TrxDate == default)
            {
                return "Please choose the date";
            }
            var punch = m.TrxDate.Date + m.TrxTime.TimeOfDay;
            if (punch > DateTime.Now)
            {
                return "The punch may not be in the future";
            }
            d.From = d.To = punch;
            d.SubTypeE = d.SubTypeA = punch.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
            return null;
        }

        #endregion

        #region Requests and workflow

        static int TypeOf(object model) => Models.FirstOrDefault(p => p.Value == model.GetType()).Key;

        static int EmployeeOf(object model) => model switch
        {
            AnnualLeave m => m.EmployeeNo != 0 ? m.EmployeeNo : m.EmployeeID,
            SickLeave m => m.EmployeeNo,
            OtherLeave m => m.EmployeeNo,
            Permission m => m.EmployeeID,
            OfficialDuty m => m.EmployeeID,
            Certificate m => m.EmployeeNo,
            OtherHumanResource m => m.EmployeeNo,
            TrxAttendance m => m.EmployeeNo,
            _ => 0
        };

        static (int workflowId, int requestId) IdsOf(object model) => model switch
        {
            AnnualLeave m => (m.WorkflowID, m.RequestID != 0 ? m.RequestID : m.ID),
            SickLeave m => (m.WorkflowID, m.ID),
            OtherLeave m => (m.workflowId, m.Id),
            Permission m => (m.workflowId, m.ID),
            OfficialDuty m => (m.workflowId, m.ID),
            Certificate m => (m.workflowId, m.ID),
            OtherHumanResource m => (m.workflowId, m.ID),
            _ => (0, 0)
        };

        List<Attachment> Keep(List<Attachment> attachments)
        {
            var kept = (attachments ?? new List<Attachment>()).Where(a => !a.IsDeleted).ToList();
            foreach (var a in kept)
            {
                a.IsNew = false;
                if (a.ID == 0) a.ID = ++lastAttachmentId;
            }
            return kept;
        }

        /// <summary>Writes the stored ids into the model and clears its message.</summary>
        void SetIds(object model, StoredRequest r)
        {
            switch (model)
            {
                case AnnualLeave m:
                    (m.ID, m.RequestID, m.WorkflowID, m.ApplicationNo, m.WorkFlowTypeID, m.EmployeeNo, m.EntryDate) = (r.RequestID, r.RequestID, r.WorkflowID, r.ApplicationNo, r.Type, r.EmployeeNo, r.RequestDate);
                    (m.Attachments, m.Message) = (Keep(m.Attachments), "");
                    break;
                case SickLeave m:
                    (m.ID, m.WorkflowID, m.ApplicationNo, m.EmployeeNo, m.EntryDate, m.Attachments, m.Message) = (r.RequestID, r.WorkflowID, r.ApplicationNo, r.EmployeeNo, r.RequestDate, Keep(m.Attachments), "");
                    break;
                case OtherLeave m:
                    (m.Id, m.workflowId, m.ApplicationNo, m.EmployeeNo, m.Attachments, m.Message) = (r.RequestID, r.WorkflowID, r.ApplicationNo, r.EmployeeNo, Keep(m.Attachments), "");
                    break;
                case Permission m:
                    (m.ID, m.workflowId, m.Message) = (r.RequestID, r.WorkflowID, "");
                    break;
                case OfficialDuty m:
                    (m.ID, m.workflowId, m.Attachments, m.Message) = (r.RequestID, r.WorkflowID, Keep(m.Attachments), "");
                    break;
                case Certificate m:
                    (m.ID, m.workflowId, m.Message) = (r.RequestID, r.WorkflowID, "");
                    break;
                case OtherHumanResource m:
                    (m.ID, m.workflowId, m.Attachments, m.Message) = (r.RequestID, r.WorkflowID, Keep(m.Attachments), "");
                    break;
            }
        }

        /// <summary>The stored request a model names (by workflow id, else by request id), or null for a new one.</summary>
        public StoredRequest Find(object model)
        {
            var (workflowId, requestId) = IdsOf(model);
            int type = TypeOf(model);
            return Requests.FirstOrDefault(r => r.Type == type && (workflowId > 0 ? r.WorkflowID == workflowId : r.RequestID == requestId));
        }

        public StoredRequest ByWorkflow(int workflowId) => Requests.FirstOrDefault(r => r.WorkflowID == workflowId);

        /// <summary>Calculation only: fills the model's figures; answers the error text or null.</summary>
        public string Calculate(object model) =>
            Check(Employee(EmployeeOf(model)), new StoredRequest { Type = TypeOf(model), EmployeeNo = EmployeeOf(model), Model = model }, Find(model)?.WorkflowID ?? 0, false);

        /// <summary>Stores a new request or replaces one the sender may still change; answers the error text or null.</summary>
        public string Submit(object model)
        {
            var e = Employee(EmployeeOf(model));
            var (workflowId, requestId) = IdsOf(model);
            var existing = workflowId > 0 || requestId > 0 ? Find(model) : null;
            if (workflowId > 0 || requestId > 0)
            {
                if (existing == null)
                {
                    return "The request was not found";
                }
                if (existing.EmployeeNo != e?.No || (existing.Status != Pending && existing.Status != Returned))
                {
                    return "This request can no longer be changed";
                }
            }
            var d = new StoredRequest { Type = TypeOf(model), EmployeeNo = e?.No ?? 0, Model = model };
            var error = Check(e, d, existing?.WorkflowID ?? 0, true);
            if (error != null)
            {
                return error;
            }
            Save(existing, d, DateTime.Now);
            return null;
        }

        StoredRequest Save(StoredRequest r, StoredRequest d, DateTime when)
        {
            var e = Employee(d.EmployeeNo);
            int approver = e.ManagerNo != 0 ? e.ManagerNo : e.No;
            if (r == null)
            {
                r = d;
                r.RequestID = ++lastRequestId;
                r.WorkflowID = ++lastWorkflowId;
                r.ApplicationNo = ++lastApplicationNo;
                r.RequestDate = when;
                r.Status = Pending;
                r.Steps.Add(new Step { EmployeeNo = e.No, StatusID = Submitted, RequestDate = when, ActionDate = when });
                r.Steps.Add(new Step { EmployeeNo = approver, Approver = true, StatusID = Pending, RequestDate = when });
                Requests.Add(r);
            }
            else
            {
                (r.Model, r.From, r.To, r.Days, r.SubTypeID, r.SubTypeE, r.SubTypeA) = (d.Model, d.From, d.To, d.Days, d.SubTypeID, d.SubTypeE, d.SubTypeA);
                r.Steps.Add(new Step { EmployeeNo = e.No, StatusID = r.Status == Returned ? Resubmitted : Updated, RequestDate = when, ActionDate = when });
                if (r.Status == Returned)
                {
                    r.Steps.Add(new Step { EmployeeNo = approver, Approver = true, StatusID = Pending, RequestDate = when });
                }
                r.Status = Pending;
            }
            SetIds(r.Model, r);
            return r;
        }

        Step PendingStep(StoredRequest r) => r.Status == Pending ? r.Steps.LastOrDefault(s => s.Approver && s.StatusID == Pending) : null;

        /// <summary>(view history, may cancel, may edit, may act) for the user on a workflow.</summary>
        public (bool, bool, bool, bool) Setup(int employeeNo, int userId, int workflowId)
        {
            var r = ByWorkflow(workflowId);
            var user = ByUser(userId);
            if (r == null)
            {
                return (false, false, false, false);
            }
            bool sender = r.EmployeeNo == employeeNo || r.EmployeeNo == user?.No;
            bool approver = user != null && r.Steps.Any(s => s.Approver && s.EmployeeNo == user.No);
            bool open = r.Status == Pending || r.Status == Returned;
            bool acts = user != null && PendingStep(r)?.EmployeeNo == user.No;
            return (sender || approver, sender && open, sender && open, acts);
        }

        public bool Cancel(int userId, int workflowId)
        {
            var r = ByWorkflow(workflowId);
            var user = ByUser(userId);
            if (r == null || user == null || r.EmployeeNo != user.No || (r.Status != Pending && r.Status != Returned))
            {
                return false;
            }
            r.Steps.RemoveAll(s => s.Approver && s.StatusID == Pending);
            r.Steps.Add(new Step { EmployeeNo = user.No, StatusID = Cancelled, RequestDate = DateTime.Now, ActionDate = DateTime.Now });
            r.Status = Cancelled;
            return true;
        }

        /// <summary>
        /// Approve, reject or return by the approver whose step is pending; the action is the English display value of
        /// workflowStatusAction ("Approved", "Rejected"), but "Return" for "Returned".
        /// </summary>
        public bool Confirm(int userId, int workflowId, string action, string remarks)
        {
            int status = (action ?? "").Trim().ToLowerInvariant() switch
            {
                "approved" => Approved,
                "rejected" => Rejected,
                "return" => Returned,
                _ => 0
            };
            var r = ByWorkflow(workflowId);
            var user = ByUser(userId);
            var step = r == null ? null : PendingStep(r);
            if (status == 0 || user == null || step == null || step.EmployeeNo != user.No)
            {
                return false;
            }
            step.StatusID = r.Status = status;
            step.ActionDate = DateTime.Now;
            step.Remarks = remarks;
            if (status == Approved && r.Model is TrxAttendance punch)
            {
                var e = Employee(r.EmployeeNo);
                var key = r.From.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (!e.Punches.ContainsKey(key)) e.Punches[key] = new List<string>();
                e.Punches[key].Add(r.From.Value.ToString("HH:mm", CultureInfo.InvariantCulture));
            }
            return true;
        }

        /// <summary>
        /// "request": the requests sent by employee userID (the app passes the employee number), where selectedStatus 0 keeps
        /// the open ones, 1 the closed ones, any other all; "incoming": the requests waiting for the approval of user userID.
        /// </summary>
        public List<StoredRequest> List(string kind, int userID, int selectedStatus)
        {
            IEnumerable<StoredRequest> list;
            if (kind == "incoming")
            {
                var user = ByUser(userID);
                list = Requests.Where(r => user != null && PendingStep(r)?.EmployeeNo == user.No);
            }
            else
            {
                list = Requests.Where(r => r.EmployeeNo == userID);
                if (selectedStatus == 0 || selectedStatus == 1)
                {
                    list = list.Where(r => (r.Status == Pending || r.Status == Returned) == (selectedStatus == 0));
                }
            }
            return list.OrderByDescending(r => r.RequestDate).ThenByDescending(r => r.WorkflowID).ToList();
        }

        public Requests Row(StoredRequest r, int total)
        {
            var type = Seed.WorkflowTypes.TryGetValue(r.Type, out var names) ? names : new[] { r.Type.ToString(), r.Type.ToString() };
            var sender = Employee(r.EmployeeNo);
            return new Requests
            {
                ID = r.WorkflowID,
                RequestID = r.RequestID,
                EmployeeShortNo = int.TryParse(sender?.Profile.EmployeeShortNo, out var shortNo) ? shortNo : r.EmployeeNo,
                RequestedEmployeeE = Name(r.EmployeeNo)[0],
                RequestedEmployeeA = Name(r.EmployeeNo)[1],
                ApplicationNo = r.ApplicationNo,
                WorkFlowTypeID = r.Type,
                RequestDate = r.RequestDate,
                WorkFlowSubTypeE = r.SubTypeE,
                WorkFlowSubTypeA = r.SubTypeA,
                WorkFlowTypeE = type[0],
                WorkFlowTypeA = type[1],
                WorkFlowStatusID = r.Status,
                EDisplayValue = Statuses[r.Status][0],
                ADisplayValue = Statuses[r.Status][1],
                TotalValue = total
            };
        }

        public List<WorkflowStep> Steps(int workflowId) =>
            (ByWorkflow(workflowId)?.Steps ?? new List<Step>()).Select(s => new WorkflowStep
            {
                EmployeeShortNo = int.TryParse(Employee(s.EmployeeNo)?.Profile.EmployeeShortNo, out var shortNo) ? shortNo : s.EmployeeNo,
                FullNameE = Name(s.EmployeeNo)[0],
                FullNameA = Name(s.EmployeeNo)[1],
                StautsID = s.StatusID,
                StatusE = Statuses[s.StatusID][0],
                StatusA = Statuses[s.StatusID][1],
                RequestDate = s.RequestDate,
                ActionDate = s.ActionDate,
                Remarks = s.Remarks
            }).ToList();

        /// <summary>The stored model of a request of the type, or null.</summary>
        public object Open(int type, int requestId) => Requests.FirstOrDefault(r => r.Type == type && r.RequestID == requestId)?.Model;

        public LeaveRule LeaveRuleFor(int employeeNo, int workflowId, int requestedDays)
        {
            var e = Employee(employeeNo);
            var rule = JsonConvert.DeserializeObject<LeaveRule>(JsonConvert.SerializeObject(Seed.LeaveRule));
            rule.DelegatedEmployees = Seed.Employees.Where(x => x.No != employeeNo).Select(x => new DelegatedEmployee
            {
                EmployeeNo = x.No,
                EmployeeShortNo = int.TryParse(x.Profile.EmployeeShortNo, out var shortNo) ? shortNo : x.No,
                FullNameE = x.Profile.FullNameE,
                FullNameA = x.Profile.FullNameA
            }).ToList();
            rule.UseFullYearBalanceEnabled = rule.AllowUsingYearEndBalanceESS;
            var stored = ByWorkflow(workflowId)?.Model as AnnualLeave;
            rule.UseFullYearBalanceChecked = stored?.UseFullYearBalance ?? (rule.SetUseFullYearByDefaultESS
                || (rule.AllowUsingYearEndBalanceESS && e != null && requestedDays > AnnualBalance(e, DateTime.Today)));
            return rule;
        }

        #endregion

        #region Inquiries

        public LeaveBalance BalanceOf(LeaveBalance query)
        {
            var e = Employee(query.EmployeeNo);
            var asOf = query.AsOfDate == default ? DateTime.Today : query.AsOfDate.Date;
            var answer = new LeaveBalance { EmployeeNo = query.EmployeeNo, AsOfDate = asOf, OtherLeaveBalanceE = new List<OtherLeaveBalance>(), OtherLeaveBalanceA = new List<OtherLeaveBalance>() };
            if (e == null)
            {
                return answer;
            }
            answer.DeservedBalance = Round(Accrued(e, asOf));
            answer.ActualBalance = AnnualBalance(e, asOf);
            var rows = new List<(int id, string english, string arabic, int entitlement, int type, int subType)> { (2, Seed.WorkflowTypes[2][0], Seed.WorkflowTypes[2][1], Seed.SickLeaveEntitlement, 2, 0) };
            rows.AddRange(Seed.OtherLeaveTypes.Where(t => Applies(e, t)).Select(t => (t.LeaveTypeID, t.EDescription, t.ADescription, t.Entitlement, 3, t.LeaveTypeID)));
            foreach (var row in rows)
            {
                var taken = Booked(e.No, row.type, row.subType, asOf.Year, 0, true, asOf);
                foreach (var arabic in new[] { false, true })
                {
                    (arabic ? answer.OtherLeaveBalanceA : answer.OtherLeaveBalanceE).Add(new OtherLeaveBalance
                    {
                        ID = row.id.ToString(),
                        Description = arabic ? row.arabic : row.english,
                        NoOfDays = row.entitlement.ToString(),
                        DaysTaken = taken.ToString(CultureInfo.InvariantCulture),
                        Balance = (row.entitlement - taken).ToString(CultureInfo.InvariantCulture)
                    });
                }
            }
            return answer;
        }

        /// <summary>Approved leave in the range; both lists stay null when there is none.</summary>
        public LeaveHistory HistoryOf(LeaveHistory query)
        {
            var list = Requests.Where(r => r.EmployeeNo == query.EmployeeNo && r.Type <= 3 && r.Status == Approved
                && (query.DateFrom == null || r.To >= query.DateFrom.Value.Date) && (query.DateTo == null || r.From <= query.DateTo.Value.Date))
                .OrderBy(r => r.From).ToList();
            var answer = new LeaveHistory { EmployeeNo = query.EmployeeNo, DateFrom = query.DateFrom, DateTo = query.DateTo };
            if (list.Count > 0)
            {
                LeaveModel Row(StoredRequest r, int language) => new LeaveModel
                {
                    LeaveCategoryID = r.Type,
                    LeaveTypeName = Seed.WorkflowTypes[r.Type][language],
                    LeaveType = r.SubTypeID != 0 ? r.SubTypeID : r.Type,
                    LeaveName = language == 0 ? r.SubTypeE : r.SubTypeA,
                    DateFrom = r.From,
                    DateTo = r.To,
                    ResumeDate = ReturnDate(r.To.Value),
                    TotalNoOfDays = (decimal)r.Days,
                    EmployeeNo = r.EmployeeNo
                };
                answer.LeaveHistoryE = list.Select(r => Row(r, 0)).ToList();
                answer.LeaveHistoryA = list.Select(r => Row(r, 1)).ToList();
            }
            return answer;
        }

        /// <summary>The posted slip of the month, its lines and totals worked out from the pay data; a month not posted answers a Message.</summary>
        public SalarySlip SlipOf(SalarySlip query)
        {
            var month = new DateTime(Math.Max(query.SalaryMonth.Year, 1), Math.Max(query.SalaryMonth.Month, 1), 1);
            var e = Employee(query.EmployeeNo);
            var slip = Seed.SalarySlips.FirstOrDefault(s => s.EmployeeNo == query.EmployeeNo && s.SalaryMonth.Year == month.Year && s.SalaryMonth.Month == month.Month);
            var answer = new SalarySlip { EmployeeNo = query.EmployeeNo, SalaryMonth = month };
            if (e == null || slip == null)
            {
                answer.Message = "The salary of " + month.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + " is not posted yet";
                return answer;
            }
            var additions = new List<SeedLine> { new SeedLine { NameE = "Basic salary", NameA = "الراتب الأساسي", Amount = e.BasicSalary } };
            additions.AddRange(e.Allowances);
            additions.AddRange(slip.Additions);
            var deductions = new List<SeedLine> { new SeedLine { NameE = "Social insurance", NameA = "التأمينات الاجتماعية", Amount = Math.Round(e.BasicSalary * e.InsuranceRate, 2) } };
            deductions.AddRange(slip.Deductions);
            if (slip.NoOfUnpaidDays > 0)
            {
                deductions.Add(new SeedLine { NameE = "Unpaid days", NameA = "أيام بدون أجر", Amount = Math.Round((e.BasicSalary + e.AllowancesTotal) / 30 * slip.NoOfUnpaidDays, 2), Remarks = slip.NoOfUnpaidDays + " days" });
            }
            List<SalarySlipType> Lines(List<SeedLine> lines, bool arabic) => lines.Select(l => new SalarySlipType { TrxName = arabic ? l.NameA : l.NameE, Amount = l.Amount, Remarks = l.Remarks }).ToList();
            var monthEnd = month.AddMonths(1).AddDays(-1);
            answer.BasicSalaryType = e.BasicSalary;
            answer.AllowancesSalaryType = e.AllowancesTotal;
            answer.NoOfPaidDays = DateTime.DaysInMonth(month.Year, month.Month) - slip.NoOfUnpaidDays;
            answer.NoOfUnpaidDays = slip.NoOfUnpaidDays;
            answer.WorkingUnSettledSalaryDays = slip.WorkingUnSettledSalaryDays;
            answer.AdvancedAmount = slip.AdvancedAmount;
            answer.CurrencyEDescription = Seed.Currency[0];
            answer.CurrencyADescription = Seed.Currency[1];
            answer.SalarySlipAdditionE = Lines(additions, false);
            answer.SalarySlipAdditionA = Lines(additions, true);
            answer.SalarySlipDeductionE = Lines(deductions, false);
            answer.SalarySlipDeductionA = Lines(deductions, true);
            answer.TotalAdditions = additions.Sum(l => l.Amount);
            answer.TotalDeductions = deductions.Sum(l => l.Amount);
            answer.NetSalary = answer.TotalAdditions - answer.TotalDeductions;
            answer.PassportExpiryDate = e.PassportExpiryDate;
            answer.ResidencyExpiryDate = e.ResidencyExpiryDate;
            answer.LeaveBalanceAtMonthEnd = (decimal)AnnualBalance(e, monthEnd);
            return answer;
        }

        /// <summary>
        /// One row a working day up to yesterday (days of approved leave or official duty left out): the first and last punch of
        /// each work period, lateness after the period start, approved permission time within the period; one summary row.
        /// Durations are given as times on day one (0001-01-01) in the summary and on the day itself in the rows.
        /// </summary>
        public Attendance AttendanceOf(Attendance query)
        {
            var answer = new Attendance { EmployeeNo = query.EmployeeNo, DateFrom = query.DateFrom, DateTo = query.DateTo, Period = new List<AttendanceType>() };
            var summary = new AttendanceType { TrxDate = (query.DateTo ?? DateTime.Today).Date };
            answer.PeriodSummary = new List<AttendanceType> { summary };
            var e = Employee(query.EmployeeNo);
            if (e == null)
            {
                return answer;
            }
            var shifts = e.Shifts.Select(s => (start: TimeSpan.Parse(s[0], CultureInfo.InvariantCulture), end: TimeSpan.Parse(s[1], CultureInfo.InvariantCulture))).ToList();
            answer.is2Periods = shifts.Count > 1;
            var from = (query.DateFrom ?? DateTime.Today).Date;
            var to = (query.DateTo ?? DateTime.Today).Date;
            if (to >= DateTime.Today) to = DateTime.Today.AddDays(-1);
            var late = new TimeSpan[2];
            var permittedTotal = new TimeSpan[2];
            for (var day = from; day <= to; day = day.AddDays(1))
            {
                if (!IsWorkingDay(day) || Requests.Any(r => r.EmployeeNo == e.No && r.Status == Approved && (r.Type <= 3 || r.Type == 43) && r.From <= day && r.To >= day))
                {
                    continue;
                }
                var times = (e.Punches.TryGetValue(day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), out var p) ? p : new List<string>())
                    .Select(t => TimeSpan.Parse(t, CultureInfo.InvariantCulture)).OrderBy(t => t).ToList();
                var row = new AttendanceType { TrxDate = day };
                for (int k = 0; k < Math.Min(shifts.Count, 2); k++)
                {
                    var low = k == 0 ? TimeSpan.Zero : (shifts[k - 1].end + shifts[k].start) / 2;
                    var high = k + 1 < shifts.Count ? (shifts[k].end + shifts[k + 1].start) / 2 : TimeSpan.FromDays(1);
                    var punches = times.Where(t => t >= low && t < high).ToList();
                    DateTime? timeIn = punches.Count > 0 ? day + punches[0] : null;
                    DateTime? timeOut = punches.Count > 1 ? day + punches[punches.Count - 1] : null;
                    var periodStart = day + shifts[k].start;
                    var periodEnd = day + shifts[k].end;
                    var permissions = Requests.Where(r => r.Type == 21 && r.EmployeeNo == e.No && r.Status == Approved && r.From < periodEnd && r.To > periodStart).ToList();
                    var permission = TimeSpan.FromTicks(permissions.Sum(r => ((r.To.Value < periodEnd ? r.To.Value : periodEnd) - (r.From.Value > periodStart ? r.From.Value : periodStart)).Ticks));
                    // A permission from the period start moves the expected arrival to its end.
                    var expected = permissions.Where(r => r.From <= periodStart).Select(r => r.To.Value.TimeOfDay).DefaultIfEmpty(shifts[k].start).Max();
                    var lateBy = punches.Count > 0 && punches[0] > expected ? punches[0] - expected : TimeSpan.Zero;
                    late[k] += lateBy;
                    permittedTotal[k] += permission;
                    DateTime? lateIn = lateBy > TimeSpan.Zero ? day + lateBy : null;
                    DateTime? permitted = permission > TimeSpan.Zero ? day + permission : null;
                    if (k == 0)
                    {
                        (row.Time01In, row.Time01Out, row.Time01LateIn, row.Time01TotalPermissions, row.Time01IsAbsent) = (timeIn, timeOut, lateIn, permitted, punches.Count == 0);
                        row.Time01IsAbsentNumber = punches.Count == 0 ? 1 : 0;
                        summary.Time01IsAbsentNumber += row.Time01IsAbsentNumber;
                    }
                    else
                    {
                        (row.Time02In, row.Time02Out, row.Time02LateIn, row.Time02TotalPermissions, row.Time02IsAbsent) = (timeIn, timeOut, lateIn, permitted, punches.Count == 0);
                        row.Time02IsAbsentNumber = punches.Count == 0 ? 1 : 0;
                        summary.Time02IsAbsentNumber += row.Time02IsAbsentNumber;
                    }
                }
                answer.Period.Add(row);
            }
            (summary.Time01LateIn, summary.Time01TotalPermissions) = (DateTime.MinValue + late[0], DateTime.MinValue + permittedTotal[0]);
            (summary.Time01IsAbsent, summary.Time02IsAbsent) = (summary.Time01IsAbsentNumber > 0, summary.Time02IsAbsentNumber > 0);
            if (answer.is2Periods)
            {
                (summary.Time02LateIn, summary.Time02TotalPermissions) = (DateTime.MinValue + late[1], DateTime.MinValue + permittedTotal[1]);
            }
            return answer;
        }

        #endregion
    }
}
