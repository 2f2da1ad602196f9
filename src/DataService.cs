/*
 * Wraps a remote HR web API: each public method sends one request to one endpoint using a new
 * HttpClient and turns the JSON reply into a model, a list, a count, a flag or a message string.
 * Most endpoint addresses are instance fields, built by appending a path to AppSettings.CompanyApi
 * when the service is constructed; calls share no other state and need no fixed order. Lookup,
 * "open" and workflow calls send GET requests with query-string parameters and let HTTP and JSON
 * errors reach the caller. Information, validate, insert and authentication calls POST the model
 * as UTF-8 JSON and turn failures into null, an empty object, false or a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace LanleRa
{
    /// <summary>
    /// Class containing various Data access methods
    /// </summary>
    public class DataService : IDataService
    {
        /// <summary>UAT URL</summary>
        private string uatCompanyCheckUrl = "http://203.0.113.10:8401/api/Company/validatecompany";
        /// <summary>alternate IP URL</summary>
        private string alternateCompanyCheckUrl = "http://203.0.113.11:8401/api/Company/validatecompany";

        #region Common

        /// <summary>URL to delete user token</summary>
        private string urlDeleteUserToken = AppSettings.CompanyApi + "deleteUserToken";
        /// <summary>URL to update user language</summary>
        private string urlUpdateUserLanguage = AppSettings.CompanyApi + "updateUserLanguage";

        #endregion

        #region User Requests

        /// <summary>URL fetch the requests managed by the user</summary>
        private string urlincomingRequests = AppSettings.CompanyApi + "incomingrequest";
        /// <summary>URL fetch number of requests managed by the user</summary>
        private string urlincomingRequestsNo = AppSettings.CompanyApi + "incomingrequestNo";
        /// <summary>URL fetch the requests submitted by the user</summary>
        private string urlMyRequests = AppSettings.CompanyApi + "myrequest";
        /// <summary>URL fetch number of requests submitted by the user</summary>
        private string urlMyRequestsNo = AppSettings.CompanyApi + "myrequestNo";
        /// <summary>URL fetch workflow steps</summary>
        private string urlWorkFlowSteps = AppSettings.CompanyApi + "getWorkFlowSteps";
        /// <summary>URL fetch workflow setup</summary>
        private string urlWorkFlowSetup = AppSettings.CompanyApi + "getWorkFlowSetup";
        /// <summary>URL cancel the workflow</summary>
        private string urlCancelWorkFlow = AppSettings.CompanyApi + "cancelWorkFlow";
        /// <summary>URL fetch workflow status actions</summary>
        private string urlgetWorkFlowAction = AppSettings.CompanyApi + "workflowStatusAction";
        /// <summary>URL confirm the workflow</summary>
        private string urlconfirmWorkFlow = AppSettings.CompanyApi + "confirmWorkflow";
        /// <summary>URL fetch page URL for requests</summary>
        private string urlgetURLForRequest = AppSettings.CompanyApi + "getURLForRequest";

        #endregion

        #region Annual Leave Request

        /// <summary>URL fetch Other Leave types</summary>
        private string urlotherLeaveTypes = AppSettings.CompanyApi + "otherLeaveTypes";
        /// <summary>URL to validate the other leave request</summary>
        private string urlValidateOtherLeave = AppSettings.CompanyApi + "calculateleave";
        /// <summary>URL to insert the other leave request</summary>
        private string InsertOtherLeaveUrl = AppSettings.CompanyApi + "insertotherleave";
        /// <summary>URL to open other leave request</summary>
        private string urlOpenOtherLeaveRequest = AppSettings.CompanyApi + "openOtherLeaveRequest";

        /// <summary>URL to open the annual leave request</summary>
        private string urlOpenAnnualLeaveRequest = AppSettings.CompanyApi + "openAnnualLeaveRequest";
        /// <summary>URL to validate the annual leave request</summary>
        private string urlValidateAnnualLeave = AppSettings.CompanyApi + "calculateAnnualLeave";
        /// <summary>URL to insert the annual leave request</summary>
        private string InsertAnnualLeaveUrl = AppSettings.CompanyApi + "insertAnnualLeave";

        /// <summary>URL to setup the annual leave request</summary>
        private string annualLeaveRequestSetupUrl = AppSettings.CompanyApi + "annualLeaveRequestSetup";

        #endregion

        #region Sick Leave Request

        /// <summary>URL to open the sick leave request</summary>
        private string urlOpenSickLeaveRequest = AppSettings.CompanyApi + "openSickLeaveRequest";
        /// <summary>URL to validate the sick leave request</summary>
        private string urlValidateSickLeave = AppSettings.CompanyApi + "calculateSickLeave";
        /// <summary>URL to insert the sick leave request</summary>
        private string InsertSickLeaveUrl = AppSettings.CompanyApi + "insertSickLeave";

        #endregion

        #region Permission Request

        /// <summary>URL fetch Permission types</summary>
        private string urlPermissionTypes = AppSettings.CompanyApi + "permissionTypes";
        /// <summary>URL fetch Permission reasons</summary>
        private string urlPermissionReasons = AppSettings.CompanyApi + "permissionReasons";
        /// <summary>URL to open the permission request</summary>
        private string urlOpenPermissionRequest = AppSettings.CompanyApi + "openPermissionRequest";
        /// <summary>URL to insert the permission request</summary>
        private string InsertPermissionUrl = AppSettings.CompanyApi + "insertPermission";

        #endregion

        #region Official Duty Request

        /// <summary>URL fetch Official Duty types</summary>
        private string urlOfficialDutyTypes = AppSettings.CompanyApi + "officialDutyTypes";
        /// <summary>URL fetch Official Duty reasons</summary>
        private string urlOfficialDutyReasons = AppSettings.CompanyApi + "officialDutyReasons";
        /// <summary>URL to open the Official Duty request</summary>
        private string urlOpenOfficialDutyRequest = AppSettings.CompanyApi + "openOfficialDutyRequest";
        /// <summary>URL to insert the Official Duty request</summary>
        private string InsertOfficialDutyUrl = AppSettings.CompanyApi + "insertOfficialDuty";

        #endregion

        #region Certificate Request

        /// <summary>URL fetch certificate types</summary>
        private string urlCertificateTypes = AppSettings.CompanyApi + "certificateTypes";
        /// <summary>URL to open the Certificate request</summary>
        private string urlOpenCertificateRequest = AppSettings.CompanyApi + "openCertificateRequest";
        /// <summary>URL to insert the Certificate request</summary>
        private string InsertCertificateUrl = AppSettings.CompanyApi + "insertCertificate";

        #endregion

        #region Other Human Resource Request

        /// <summary>URL fetch Other Human Resource Request types</summary>
        private string urlOtherHumanResourceRequestTypes = AppSettings.CompanyApi + "otherHumanResourceTypes";
        /// <summary>URL to open the Other Human Resource Request </summary>
        private string urlOpenOtherHumanResourceRequest = AppSettings.CompanyApi + "openOtherHumanResourceRequest";
        /// <summary>URL to insert the Other Human Resource Request request</summary>
        private string InsertOtherHumanResourceRequestUrl = AppSettings.CompanyApi + "insertOtherHumanResourceRequest";

        #endregion

        #region Employee Information

        /// <summary>URL fetch salary slip information</summary>
        private string urlSalarySlipInformation = AppSettings.CompanyApi + "getSalarySlipInformation";
        /// <summary>URL fetch leave history information</summary>
        private string urlLeaveHistoryInformation = AppSettings.CompanyApi + "getLeaveHistoryInformation";
        /// <summary>URL fetch leave balance information</summary>
        private string urlLeaveBalanceInformation = AppSettings.CompanyApi + "getLeaveBalanceInformation";
        /// <summary>URL fetch employee attendance information</summary>
        private string urlEmployeeAttendance = AppSettings.CompanyApi + "getAttendanceInformation";

        #endregion

        /// <summary>
        /// Method To Get Salary Slip Information Service.
        /// </summary>
        /// <param name="userModel">User Model.</param>
        public async Task<SalarySlip> GetSalarySlip(SalarySlip userModel)
        {
            // Posts the whole model as JSON and reads the body before looking at the status.
            // EnsureSuccessStatusCode throws HttpRequestException for any status outside 200-299,
            // and the catch below turns that into null. A success body is deserialized as a
            // SalarySlip. An empty success body also yields null, because Json.NET returns null
            // for empty input, so callers must null-check in both cases.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(userModel), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(new Uri(urlSalarySlipInformation), content).ConfigureAwait(false);
                var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new SalarySlip();
                }
                
                return JsonConvert.DeserializeObject<SalarySlip>(jsonString);
            }
            catch (Exception)
            {
                // No slip on a failed call: the caller reports it rather than showing an empty one.
                return null;
            }
        }

        /// <summary>
        /// Method To Get Leave History Information Service.
        /// </summary>
        /// <param name="userModel">User Model.</param>
        public async Task<LeaveHistory> GetLeaveHistory(LeaveHistory userModel)
        {
            // Follows the same flow as GetSalarySlip, against the leave-history endpoint. A
            // transport error, a non-2xx status or malformed JSON all end in the catch and give
            // null, so callers must check for null before reading the history.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(userModel), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(new Uri(urlLeaveHistoryInformation), content).ConfigureAwait(false);
                var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new LeaveHistory();
                }
                
                return JsonConvert.DeserializeObject<LeaveHistory>(jsonString);
            }
            catch (Exception)
            {
                // No history on a failed call: the caller reports it rather than "no information".
                return null;
            }
        }

        /// <summary>
        /// Method To Get LeaveBalance Service.
        /// </summary>
        /// <param name="userModel">User Model.</param>
        public async Task<LeaveBalance> GetLeaveBalance(LeaveBalance userModel)
        {
            // Unlike the salary-slip and history calls, a failure here gives a new, empty
            // LeaveBalance instead of null. The caller therefore gets an object in every case, but
            // from the result alone it cannot tell a failed call from a balance whose fields hold
            // their defaults.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(userModel), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(new Uri(urlLeaveBalanceInformation), content).ConfigureAwait(false);
                var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new LeaveBalance();
                }
                

                return JsonConvert.DeserializeObject<LeaveBalance>(jsonString);
            }
            catch (Exception)
            {
                return new LeaveBalance();
            }
        }

        /// <summary>
        /// Method To Get Employee Attendance Service.
        /// </summary>
        /// <param name="userModel">User Model.</param>
        public async Task<Attendance> GetEmployeeAttendance (Attendance userModel)
        {
            // Uses the same pattern and fallback as GetLeaveBalance. A network error, a non-2xx
            // status or unparseable JSON all give a new, empty Attendance, so a returned object
            // does not prove the server answered.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(userModel), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(new Uri(urlEmployeeAttendance), content).ConfigureAwait(false);
                var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new Attendance();
                }
                

                return JsonConvert.DeserializeObject<Attendance>(jsonString);
            }
            catch (Exception)
            {
                return new Attendance();
            }
        }

        #region Other Human Resources 

        /// <summary>
        /// Service to Open Other Human Resource Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        /// <param name="workflowID">Workflow Identifier</param>
        public async Task<OtherHumanResource> OpenOtherHumanResourceRequest (int requestId, int workflowID)
        {
            // Builds the GET address by merging the parameters into any query already on the
            // endpoint. ParseQueryString returns a collection whose ToString URL-encodes the
            // pairs. For requestId 12 and workflowID 40, the address ends in
            // "openOtherHumanResourceRequest?requestId=12&workflowID=40". There is no try block,
            // so a non-2xx status (from EnsureSuccessStatusCode) or malformed JSON throws to the
            // caller.
            UriBuilder uriBuilder = new UriBuilder(urlOpenOtherHumanResourceRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();
            query["workflowID"] = workflowID.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<OtherHumanResource>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Insert Other Human Resource Request
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertOtherHumanResourceRequest (OtherHumanResource model)
        {
            // There is no status check: the body is parsed as an OtherHumanResource whatever the
            // status, and its Message becomes the result. A body of {"Message":"Request
            // submitted"} returns "Request submitted". An empty body deserializes to null and
            // gives "". A JSON object without Message gives null. A network failure, or a body
            // that is not JSON, lands in the catch and returns the fixed error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertOtherHumanResourceRequestUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<OtherHumanResource>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        /// <summary>
        /// Service to Get Other Human Resource Request Types
        /// </summary>
        public async Task<List<OtherHumanResourceType>> GetOtherHumanResourceTypes ()
        {
            // Fetches the whole type list with no parameters. A non-2xx status or malformed JSON
            // throws to the caller, and a body of "null" returns a null list instead of an empty
            // one.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlOtherHumanResourceRequestTypes).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<OtherHumanResourceType>>(response.Content.ReadAsStringAsync().Result);
        }

        #endregion

        #region Certificate

        /// <summary>
        /// Service to Open Certificate Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        public async Task<Certificate> OpenCertificateRequest (int requestId)
        {
            // Sends only requestId, with no workflow identifier, unlike the leave and duty open
            // calls. For requestId 7, the address ends in "openCertificateRequest?requestId=7".
            // Errors propagate to the caller.
            UriBuilder uriBuilder = new UriBuilder(urlOpenCertificateRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<Certificate>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Insert Certificate
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertCertificateRequest (Certificate model)
        {
            // Follows the same rule as the other inserts. The reply body's Message is returned
            // whatever the HTTP status; an empty body gives "", and any exception gives the fixed
            // error text instead of being thrown.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertCertificateUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<Certificate>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        /// <summary>
        /// Service to Get Certificate Types
        /// </summary>
        /// <param name="employeeNo">Employee Number</param>
        public async Task<List<CertificateType>> GetCertificateTypes (int employeeNo)
        {
            // Unlike the other type lists in this class, this one sends a parameter. For
            // employeeNo 1001, the address ends in "certificateTypes?employeeNo=1001". Errors from
            // the status check or the JSON parse reach the caller.
            UriBuilder uriBuilder = new UriBuilder(urlCertificateTypes);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["employeeNo"] = employeeNo.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<CertificateType>>(response.Content.ReadAsStringAsync().Result);
        }

        #endregion

        #region Official Duty

        /// <summary>
        /// Service to Open Official Duty Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        /// <param name="workflowID">Workflow Identifier</param>
        public async Task<OfficialDuty> OpenOfficialDutyRequest(int requestId, int workflowID)
        {
            // Sends requestId and workflowID as query parameters; for 3 and 9, the address ends in
            // "?requestId=3&workflowID=9". The reply must deserialize to an OfficialDuty, and
            // failures are not caught here.
            UriBuilder uriBuilder = new UriBuilder(urlOpenOfficialDutyRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();
            query["workflowID"] = workflowID.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<OfficialDuty>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Insert Official Duty
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertOfficialDutyRequest(OfficialDuty model)
        {
            // Posts the duty model and returns the Message of the parsed reply. An empty reply
            // gives "", and any failure, including a body that does not parse, gives the fixed
            // error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertOfficialDutyUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<OfficialDuty>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        /// <summary>
        /// Service to Get Official Duty Types
        /// </summary>
        public async Task<List<OfficialDutyType>> GetOfficialDutyTypes()
        {
            // A parameterless GET for the duty type list. A non-2xx status or bad JSON throws to
            // the caller.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlOfficialDutyTypes).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<OfficialDutyType>>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Get Official Duty Reasons list
        /// </summary>
        public async Task<List<OfficialDutyReason>> GetOfficialDutyReasons()
        {
            // A parameterless GET for the duty reason list. It follows the same error behaviour as
            // GetOfficialDutyTypes: nothing is caught here.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlOfficialDutyReasons).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<OfficialDutyReason>>(response.Content.ReadAsStringAsync().Result);
        }

        #endregion

        #region Permissions 

        /// <summary>
        /// Service to Open Permission Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        public async Task<Permission> OpenPermissionRequest (int requestId)
        {
            // Sends only requestId, like OpenCertificateRequest. For requestId 15, the address
            // ends in "openPermissionRequest?requestId=15", and errors propagate.
            UriBuilder uriBuilder = new UriBuilder(urlOpenPermissionRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<Permission>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Insert Permission
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertPermissionRequest(Permission model)
        {
            // Posts the permission model and returns the parsed reply's Message whatever the
            // status. An empty body gives "", and an exception gives the fixed error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertPermissionUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<Permission>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        /// <summary>
        /// Service to Get Permission Types
        /// </summary>
        public async Task<List<PermissionType>> GetPermissionTypes()
        {
            // A parameterless GET for the permission type list, with no error handling of its own.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlPermissionTypes).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<PermissionType>>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Get Permission Reasons list
        /// </summary>
        public async Task<List<PermissionReason>> GetPermissionReasons()
        {
            // A parameterless GET for the permission reason list; status and JSON errors reach the
            // caller.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlPermissionReasons).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<PermissionReason>>(response.Content.ReadAsStringAsync().Result);
        }

        #endregion

        #region Sick Leaves 

        /// <summary>
        /// Service to Open Sick Leave Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        /// <param name="workflowId">Workflow Identifier</param>
        public async Task<SickLeave> OpenSickLeaveRequest (int requestId, int workflowId)
        {
            // Sends the workflow parameter under the key "workflowId", with a lowercase final d,
            // while most other open calls send "workflowID". For 4 and 21, the address ends in
            // "?requestId=4&workflowId=21".
            UriBuilder uriBuilder = new UriBuilder(urlOpenSickLeaveRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();
            query["workflowId"] = workflowId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<SickLeave>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to validate the Sick Leave Request
        /// </summary>
        /// <param name="model">Data Model</param>
        public async Task<SickLeave> ValidateSickLeaveRequest(SickLeave model)
        {
            // Posts the sick-leave model for server-side checking before an insert. There are
            // three outcomes. A 400 returns the caller's own object carrying the server's error
            // text. Any other status returns a new SickLeave parsed from the body. An exception
            // returns the caller's object with a generic message. Because Message is set on the
            // passed-in model, the caller's instance is changed in both the 400 and the exception
            // cases.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(urlValidateSickLeave), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // On 400, the body is read as an ErrorMessage and only its text is copied onto the
                // model; all other fields stay as they were sent. If the body is empty, message is
                // null, and the dereference throws into the catch, which sets the generic text
                // instead.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    
                    var message = JsonConvert.DeserializeObject<ErrorMessage>(textData);
                    model.Message = message.Message;
                    return model;
                }

                // Any status other than 400, including 500, is parsed as a SickLeave. A server
                // error with a non-JSON body therefore throws into the catch, while a JSON error
                // body becomes a mostly default model.
                return JsonConvert.DeserializeObject<SickLeave>(textData);
            }
            catch (Exception)
            {
                // Returns the caller's own values with the generic text in Message, so no input is
                // lost on failure.
                model.Message = "Something went wrong, please try again";
                return model;
            }
        }

        /// <summary>
        /// Service to Insert Sick Leave
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertSickLeaveRequest(SickLeave model)
        {
            // Posts the sick-leave model and returns the Message of the parsed reply. An empty
            // reply gives "", and a transport or parse failure gives the fixed error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertSickLeaveUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<SickLeave>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        #endregion

        /// <summary>
        /// Service to get Annual Leave request setup
        /// </summary>
        /// <param name="employeeNo">Employee number</param>
        /// <param name="workflowID">Workflow Identifier</param>
        /// <param name="requestedDays">Requested Days</param>
        public async Task<LeaveRule> AnnualLeaveRequestSetup(int employeeNo, int workflowID, int requestedDays)
        {
            // Sends the workflow under the key "workflow", not "workflowID" as the open calls do.
            // For employeeNo 1001, workflowID 5 and requestedDays 3, the address ends in
            // "annualLeaveRequestSetup?employeeNo=1001&workflow=5&requestedDays=3". There is no
            // try block, so status and JSON errors reach the caller.
            UriBuilder uriBuilder = new UriBuilder(annualLeaveRequestSetupUrl);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["employeeNo"] = employeeNo.ToString();
            query["workflow"] = workflowID.ToString();
            query["requestedDays"] = requestedDays.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<LeaveRule>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Open Annual Leave Request
        /// </summary>
        /// <param name="requestId">Request Identifier</param>
        /// <param name="workflowID">Workflow Identifier</param>
        public async Task<AnnualLeave> OpenAnnualLeaveRequest (int requestId, int workflowID)
        {
            // Sends requestId and workflowID; for 8 and 30, the address ends in
            // "?requestId=8&workflowID=30". The reply is parsed as an AnnualLeave, and errors are
            // not caught.
            UriBuilder uriBuilder = new UriBuilder(urlOpenAnnualLeaveRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();
            query["workflowID"] = workflowID.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<AnnualLeave>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to validate the Annual Leave Request
        /// </summary>
        /// <param name="model">Data Model</param>
        public async Task<AnnualLeave> ValidateAnnualLeaveRequest(AnnualLeave model)
        {
            // Follows the same three-way outcome as ValidateSickLeaveRequest. A 400 copies the
            // ErrorMessage text onto the caller's model and returns it. Other statuses return a
            // new AnnualLeave parsed from the body. Exceptions, including a null ErrorMessage from
            // an empty 400 body, return the caller's model with the generic text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(urlValidateAnnualLeave), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    
                    var message = JsonConvert.DeserializeObject<ErrorMessage>(textData);
                    model.Message = message.Message;
                    return model;
                }

                return JsonConvert.DeserializeObject<AnnualLeave>(textData);
            }
            catch (Exception)
            {
                model.Message = "Something went wrong, please try again";
                return model;
            }
        }

        /// <summary>
        /// Service to Insert Annual Leave
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertAnnualLeaveRequest(AnnualLeave model)
        {
            // Posts the annual-leave model and returns the parsed reply's Message whatever the
            // status. An empty body gives "", and any exception gives the fixed error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertAnnualLeaveUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<AnnualLeave>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }


        #region Manage Requests

        /// <summary>
        /// Method To List Request Approval Service.
        /// </summary>
        /// <param name="userID">User Identity Service.</param>
        /// <param name="selectedStatus">Selected Status Service.</param>
        /// <param name="pageIndex">Page Index Service.</param>
        /// <param name="pageSize">Page Size Service.</param>
        /// <param name="type">list type incoming|request Service.</param>
        public async Task<List<Requests>> incomingRequests(int userID, int selectedStatus, int pageIndex, int pageSize, string type)
        {
            // The type argument picks the endpoint: "incoming" lists requests the user handles,
            // and "request" lists the user's own. The comparison is ordinal and case-sensitive, so
            // "Incoming" matches neither branch, and any other value keeps the parameterless
            // UriBuilder. A null type throws NullReferenceException before any request is sent.
            UriBuilder uriBuilder = new UriBuilder();
            
            if (type.Equals("incoming"))
            {
                uriBuilder = new UriBuilder(urlincomingRequests);
            }
            else if (type.Equals("request"))
            {
                uriBuilder = new UriBuilder(urlMyRequests);
            }
     
            // All four paging and filter values go in the query. For userID 5, selectedStatus 1,
            // pageIndex 0 and pageSize 20, the address ends in
            // "incomingrequest?userID=5&selectedStatus=1&pageIndex=0&pageSize=20".
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["userID"] = userID.ToString();
            query["selectedStatus"] = selectedStatus.ToString();
            query["pageIndex"] = pageIndex.ToString();
            query["pageSize"] = pageSize.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            // Setting BaseAddress to the full address and then calling GetAsync with it sends the
            // same request as passing the string directly.
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            // The deserialized list is passed through Requests.initLanguage, and whatever that
            // returns is the method's result.
            return Requests.initLanguage(JsonConvert.DeserializeObject<List<Requests>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false)));
        }

        /// <summary>
        /// Method To Get Number Request Approval Service.
        /// </summary>
        /// <param name="userID">User Identity Service.</param>
        /// <param name="selectedStatus">Selected Status Service.</param>
        /// <param name="type">list type incoming|request. Service.</param>
        public async Task<int> incomingRequestsNo(int userID, int selectedStatus, string type)
        {
            // Chooses between the two count endpoints using the same case-sensitive "incoming" or
            // "request" test as incomingRequests. The reply must be a bare JSON number such as 17.
            // A null, empty or non-numeric body throws during deserialization.
            UriBuilder uriBuilder = new UriBuilder();
            
            if (type.Equals("incoming"))
            {
                uriBuilder = new UriBuilder(urlincomingRequestsNo);
            }
            else if (type.Equals("request"))
            {
                uriBuilder = new UriBuilder(urlMyRequestsNo);
            }
     
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["userID"] = userID.ToString();
            query["selectedStatus"] = selectedStatus.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Method To Get WorkFlow Steps Service.
        /// </summary>
        /// <param name="workflowId">Work Flow Identity Service.</param>
        public async Task<List<WorkflowStep>> WorkflowStep(int workflowId)
        {
            // Sends the workflowId as the only parameter; for 21, the address ends in
            // "getWorkFlowSteps?workflowId=21". Status and JSON errors propagate.
            UriBuilder uriBuilder = new UriBuilder(urlWorkFlowSteps);
            
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["workflowId"] = workflowId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            // Inside this class, the simple name WorkflowStep refers to this method. The
            // namespace-qualified LanleRa.WorkflowStep is therefore needed to reach the type's
            // static initLanguage.
            return LanleRa.WorkflowStep.initLanguage(JsonConvert.DeserializeObject<List<WorkflowStep>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false)));
        }

        /// <summary>
        /// Method To Get WorkFlow Step Button Profile Service.
        /// </summary>
        /// <param name="employeeNo">Employee Number Service.</param>
        /// <param name="userId">Workflow user.UserID Service.</param>
        /// <param name="workflowId">Work Flow Identity Service.</param>
        public async Task<(bool, bool, bool, bool)> WorkflowSetup(int employeeNo, int userId, int workflowId)
        {
            // Returns four flags in one value tuple, taken in the order the server sends them. For
            // employeeNo 1001, userId 5 and workflowId 21, the address ends in
            // "?employeeNo=1001&userId=5&workflowId=21".
            UriBuilder uriBuilder = new UriBuilder(urlWorkFlowSetup);
             
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["employeeNo"] = employeeNo.ToString();
            query["userId"] = userId.ToString();
            query["workflowId"] = workflowId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            // Json.NET reads a value tuple from an object with Item1 to Item4 fields, so the reply
            // must use those names. Missing fields are left false.
            return JsonConvert.DeserializeObject<(bool, bool, bool, bool)>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Method To Get WorkFlow Status Actions Service.
        /// </summary>
        public async Task<List<WorkflowAction>> GetWorkflowAction()
        {
            // A parameterless GET for the list of workflow actions, with no error handling here.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlgetWorkFlowAction).ConfigureAwait(false);
            
            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<WorkflowAction>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Method To Cancel Request Service.
        /// </summary>
        /// <param name="userId">Workflow user.UserID Service.</param>
        /// <param name="workflowId">Work Flow Identity Service.</param>
        public async Task<bool> CancelWorkflow(int userId, int workflowId)
        {
            // Cancels the workflow with a GET request carrying userId and workflowId in the query,
            // then returns the server's JSON true or false. A non-2xx status or a non-boolean body
            // throws instead of returning false.
            UriBuilder uriBuilder = new UriBuilder(urlCancelWorkFlow);
             
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["userId"] = userId.ToString();
            query["workflowId"] = workflowId.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            
            return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Method To Approve RejectService.
        /// </summary>
        /// <param name="userId">Workflow user.UserID Service.</param>
        /// <param name="workflowId">Work Flow Identity Service.</param>
        /// <param name="action">WorkFlow Action Service.</param>
        /// <param name="remarks">Approver Remark Service.</param>
        public async Task<bool> ConfirmWorkFlow(int userId, int workflowId, string action, string remarks)
        {
            // Calls ToString on action and remarks, so both must be non-null or a
            // NullReferenceException is thrown before any request; an empty remark is sent as
            // "remarks=". The values are URL-encoded by the query collection, so "Approved by
            // manager" is sent as "remarks=Approved+by+manager". The result is the server's JSON
            // boolean, and errors propagate.
            UriBuilder uriBuilder = new UriBuilder(urlconfirmWorkFlow);
             
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["userId"] = userId.ToString();
            query["workflowId"] = workflowId.ToString();
            query["action"] = action.ToString();
            query["remarks"] = remarks.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            
            return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Method To Get URL For Request Service.
        /// </summary>
        /// <param name="requestID">Request ID Service.</param>
        /// <param name="workflowID">Work Flow Identity Service.</param>
        /// <param name="workflowType">Work Flow Type Service.</param>
        /// <param name="applicationNo">Application No Service.</param>
        public async Task<string> getURLForRequest(int requestID, int workflowID, int workflowType, int applicationNo)
        {
            // Sends all four identifiers in the query. The reply must be a quoted JSON string,
            // which is returned unquoted. A bare, unquoted text body fails to parse and throws to
            // the caller.
            UriBuilder uriBuilder = new UriBuilder(urlgetURLForRequest);
             
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestID"] = requestID.ToString();
            query["workflowID"] = workflowID.ToString();
            query["workflowType"] = workflowType.ToString();
            query["applicationNo"] = applicationNo.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(resultUri);

            var response = await client.GetAsync(client.BaseAddress).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            
            return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        #endregion


        #region Other Leave Request

        /// <summary>
        /// Service to Get Other Leave types list
        /// </summary>
        public async Task<List<OtherLeaveType>> otherLeaveTypes()
        {
            // A parameterless GET for the other-leave type list. A non-2xx status or bad JSON
            // throws to the caller.
            HttpClient client = new HttpClient();

            var response = await client.GetAsync(urlotherLeaveTypes).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<List<OtherLeaveType>>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to Open Other Leave Request
        /// </summary>
        /// <param name="requestId">Request identifier</param>
        /// <param name="workflowID">Workflow identifier</param>
        public async Task<OtherLeave> openOtherLeaveRequest (int requestId, int workflowID)
        {
            // Sends requestId and workflowID; for 6 and 11, the address ends in
            // "openOtherLeaveRequest?requestId=6&workflowID=11". The reply is parsed as an
            // OtherLeave, with no error handling.
            UriBuilder uriBuilder = new UriBuilder(urlOpenOtherLeaveRequest);

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["requestId"] = requestId.ToString();
            query["workflowID"] = workflowID.ToString();

            uriBuilder.Query = query.ToString();

            var resultUri = uriBuilder.Uri.ToString();

            HttpClient client = new HttpClient();

            var response = await client.GetAsync(resultUri).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<OtherLeave>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Service to validate the Other Leave Request
        /// </summary>
        /// <param name="model">Data Model</param>
        public async Task<OtherLeave> ValidateOtherLeaveRequest(OtherLeave model)
        {
            // Follows the same three-way outcome as the other validate calls. A 400 copies the
            // server's error text onto the caller's model. Other statuses return a fresh
            // OtherLeave from the body. Exceptions return the caller's model with the generic
            // message.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(urlValidateOtherLeave), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    
                    var message = JsonConvert.DeserializeObject<ErrorMessage>(textData);
                    model.Message = message.Message;
                    return model;
                }

                return JsonConvert.DeserializeObject<OtherLeave>(textData);
            }
            catch (Exception)
            {
                model.Message = "Something went wrong, please try again";
                return model;
            }
        }

        /// <summary>
        /// Service to Insert Other Leave
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertOtherLeaveRequest(OtherLeave model)
        {
            // Posts the other-leave model and returns the parsed reply's Message whatever the
            // status. An empty reply gives "", and any exception gives the fixed error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertOtherLeaveUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var data = JsonConvert.DeserializeObject<OtherLeave>(textData);
                if (data == null)
                {
                    return "";
                }

                return data.Message;
            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        #endregion

        #region Authentication

        /// <summary>
        /// Method To Check Company Validation Service.
        /// </summary>
        /// <param name="model">Company Model.</param>
        public async Task<Company> ValidateCompany(Company model)
        {
            // The first attempt posts to AppSettings.CompanyCheckUrl when it is not null, and
            // otherwise to the first fixed address. There is no status check, so any body that
            // parses becomes the returned Company, while an empty body gives null. A transport
            // error or unparseable body moves on to the second attempt in the catch.
            try
            {
                HttpClient client = new HttpClient();
             
                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                
                var response = await client.PostAsync(new Uri(AppSettings.CompanyCheckUrl ?? uatCompanyCheckUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<Company>(textData);
            }
            catch (Exception)
            {    
                // The retry posts to CompanyCheckUrl again when that setting is non-null, so the
                // second fixed address is used only when the setting is null. If this attempt
                // fails too, the caller gets null.
                try
                {
                    // UAT IPAddress final
                    HttpClient alt = new HttpClient();          
                    var altContent = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json"); 
                    var altResponse = await alt.PostAsync(new Uri(AppSettings.CompanyCheckUrl ?? alternateCompanyCheckUrl), altContent).ConfigureAwait(false);
                    var altTextData = await altResponse.Content.ReadAsStringAsync();
                    
                    return JsonConvert.DeserializeObject<Company>(altTextData);
                
                }
                catch (Exception)
                {
                    return null;
                }

            }

            

        }

        /// <summary>
        /// Method To Validate User Service.
        /// </summary>
        /// <param name="model">Validate User Model.</param>
        public async Task<Employee> ValidateUser(User model)
        {
            // Builds this address at call time instead of from a field, so it uses the value
            // AppSettings.CompanyApi has now, not the value it had when the service was
            // constructed. There is no status check, so any JSON object body becomes an Employee.
            // An empty body or any failure gives null.
            try
            {
                HttpClient client = new HttpClient();
                
                var getUserUrl = AppSettings.CompanyApi + "getuser";
                
                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(getUserUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<Employee>(textData);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Method To Delete User Token Service.
        /// </summary>
        /// <param name="model">Validate User Model.</param>
        public async Task<bool> DeleteUserToken(User model)
        {
            // The reply must be a JSON boolean. Any failure, including a non-boolean body, returns
            // false, so false covers both a server refusal and a failed call.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(urlDeleteUserToken), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<bool>(textData);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Method To Update User Language Service.
        /// </summary>
        /// <param name="model">Validate User Model.</param>
        public async Task<bool> UpdateUserLanguage(User model)
        {
            // Follows the same contract as DeleteUserToken: the server's true or false is
            // returned. Any transport or parse failure also gives false.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(urlUpdateUserLanguage), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<bool>(textData);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>URL to get Company SiteMap</summary>
        private string urlSiteMap = AppSettings.CompanyApi + "getSiteMap";
        /// <summary>
        /// Method To Get Company SiteMap Service.
        /// </summary>
        public async Task<Dictionary<int,bool>> GetCompanySiteMap ()
        {
        // The reply must be a JSON object whose keys are integer strings. For example,
        // {"3":true,"8":false} gives keys 3 and 8. A non-integer key or a non-2xx status throws to
        // the caller, since there is no try block here.
        HttpClient client = new HttpClient();
        var response = await client.GetAsync(urlSiteMap).ConfigureAwait(false);

        response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Dictionary<int, bool>>(response.Content.ReadAsStringAsync().Result);

        }

        #endregion

        #region Attendance Request

        /// <summary>URL to insert the Attendance change request</summary>
        private string InsertAttendanceUrl = AppSettings.CompanyApi + "insertAttendance";
        /// <summary>
        /// Service to Insert Attendance
        /// </summary>
        /// <param name="model">Model Data</param>
        public async Task<string> InsertAttendanceRequest (TrxAttendance model)
        {
            // Unlike the other inserts, this one does not use the parsed object's Message. The
            // result is an empty string both when the body parses to an object and when it is
            // empty. Only an exception, such as a network failure or a body that is not valid JSON
            // for TrxAttendance, gives the error text.
            try
            {
                HttpClient client = new HttpClient();

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(InsertAttendanceUrl), content).ConfigureAwait(false);
                var textData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                
                var data = JsonConvert.DeserializeObject<TrxAttendance>(textData);
               
                if (data == null)
                {
                    return "";
                }

                return string.Empty;

            }
            catch (Exception)
            {
                return "An Internal Error has Occured";
            }
        }

        #endregion

    }
}
