/*
 * Declares the asynchronous contract between the app and its HR data source; every member returns
 * a Task. User and company validation comes first, then request inboxes and workflow actions, then
 * one group per service. Each service group inserts, opens and in some cases validates one request
 * type or fetches its lookup lists. Every Insert method takes a model and returns a string. The
 * read-only services for salary slips, leave history, leave balance and attendance take a model of
 * the same type they return.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace LanleRa
{
    public interface IDataService
    {
        #region Others
        /// <summary>
        /// Validation takes a User but yields an Employee, so callers get employee data back from a
        /// login-style check.
        /// </summary>
        Task<Employee> ValidateUser(User model);
        Task<bool> DeleteUserToken(User model);
        Task<bool> UpdateUserLanguage(User model);
        Task<Company> ValidateCompany(Company model);
        Task<string> InsertOtherLeaveRequest(OtherLeave model);
        Task<OtherLeave> openOtherLeaveRequest(int requestId, int workflowID);
        /// <summary>
        /// Validate methods take and return the same model type, so a caller can check a request
        /// before passing it to the matching Insert method.
        /// </summary>
        Task<OtherLeave> ValidateOtherLeaveRequest(OtherLeave model);
        Task<List<OtherLeaveType>> otherLeaveTypes();
       
        #endregion
        #region Requests
        /// <summary>
        /// Paged listing where page and PageSize select one slice; selectedStatus and type filter
        /// the user's incoming requests.
        /// </summary>
        Task<List<Requests>> incomingRequests(int userID, int selectedStatus, int page, int PageSize, string type);
        /// <summary>
        /// Takes the same user, status and type filters as incomingRequests but no paging
        /// arguments, so its count can drive page totals for that list.
        /// </summary>
        Task<int> incomingRequestsNo(int userID, int selectedStatus, string type);

        Task<List<WorkflowStep>> WorkflowStep(int workflowId);
        /// <summary>
        /// Returns four named flags in one call, so a screen can decide its admin, approver and
        /// permission state without separate round trips.
        /// </summary>
        Task<(bool isAdmin, bool isApprover, bool hasAppletPermission, bool hasWorkflowPermission)> WorkflowSetup(int
                    employeeNo, int userId, int workflowId);
        Task<bool> CancelWorkflow(int userId, int workflowId);
        Task<List<WorkflowAction>> GetWorkflowAction();
        /// <summary>
        /// The action is passed as a free string alongside remarks, and the bool result reports the
        /// outcome of the confirmation.
        /// </summary>
        Task<bool> ConfirmWorkFlow(int userId, int workflowId, string action, string remarks);
        #endregion
        #region Url builder
        /// <summary>
        /// Builds a URL string from four integer identifiers of a request and its workflow.
        /// </summary>
        Task<string> getURLForRequest(int requestID, int workflowID, int workflowType, int applicationNo);
        #endregion
        #region Services - AnnualLeave
        Task<string> InsertAnnualLeaveRequest(AnnualLeave model);
        Task<AnnualLeave> OpenAnnualLeaveRequest(int requestId, int workflowID);
        Task<AnnualLeave> ValidateAnnualLeaveRequest(AnnualLeave model);
        /// <summary>
        /// Takes requestedDays before any request exists, so leave rules can be fetched for a
        /// planned day count.
        /// </summary>
        Task<LeaveRule> AnnualLeaveRequestSetup(int EmployeeNo, int workflowID, int requestedDays);
        #endregion
        #region Services - Sick Leave
        Task<string> InsertSickLeaveRequest(SickLeave model);
        Task<SickLeave> OpenSickLeaveRequest(int requestId, int workflowId);
        Task<SickLeave> ValidateSickLeaveRequest(SickLeave model);
        #endregion
        #region Services - Permission
        Task<List<PermissionType>> GetPermissionTypes();
        Task<List<PermissionReason>> GetPermissionReasons();
        /// <summary>
        /// Unlike most Open methods, this one and OpenCertificateRequest take only a request id and
        /// no workflow id.
        /// </summary>
        Task<Permission> OpenPermissionRequest(int requestId);
        Task<string> InsertPermissionRequest(Permission model);
        #endregion
        #region Services - Official Duty
        Task<List<OfficialDutyType>> GetOfficialDutyTypes();
        Task<List<OfficialDutyReason>> GetOfficialDutyReasons();
        Task<OfficialDuty> OpenOfficialDutyRequest(int requestId, int workflowID);
        Task<string> InsertOfficialDutyRequest(OfficialDuty model);
        #endregion
        #region Services - Certificate
        /// <summary>
        /// Certificate types are looked up per employee number, unlike the other type lists, which
        /// take no arguments.
        /// </summary>
        Task<List<CertificateType>> GetCertificateTypes(int employeeNo);
        Task<Certificate> OpenCertificateRequest(int requestId);
        Task<string> InsertCertificateRequest(Certificate model);
        #endregion
        #region Services - Other HR Service
        Task<List<OtherHumanResourceType>> GetOtherHumanResourceTypes();
        Task<OtherHumanResource> OpenOtherHumanResourceRequest(int requestId, int workflowID);
        Task<string> InsertOtherHumanResourceRequest(OtherHumanResource model);
        #endregion
        #region Services - SalarySlip
        Task<SalarySlip> GetSalarySlip(SalarySlip userModel);
        #endregion
        #region Services - Leave History
        Task<LeaveHistory> GetLeaveHistory(LeaveHistory userModel);
        #endregion
        #region Services - Leave Balance
        Task<LeaveBalance> GetLeaveBalance(LeaveBalance userModel);
        #endregion
        #region Services - Attendance History
        Task<Attendance> GetEmployeeAttendance(Attendance userModel);
        #endregion
        #region Services - SiteMap
        /// <summary>
        /// Maps integer keys to bool flags.
        /// </summary>
        Task<Dictionary<int, bool>> GetCompanySiteMap();
        #endregion
        #region Services - Insert Attendance
        Task<string> InsertAttendanceRequest(TrxAttendance model);
        #endregion
    }
}
