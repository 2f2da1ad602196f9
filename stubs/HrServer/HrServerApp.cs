// Stand-in for the company directory and the company HR server: the web host and the endpoints that DataService calls.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LanleRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace HrServer
{
    /// <summary>
    /// Builds the server on 127.0.0.1 (port 8401 unless --urls names another; port 0 takes a free one, read back from
    /// app.Urls after StartAsync). The Store is a singleton service, so an in-process test can read what was stored.
    /// </summary>
    public static class HrServerApp
    {
        public static WebApplication Build(string[] args, string seedPath)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:8401");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var store = new Store(seedPath);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Map(app, store);
            return app;
        }

        static IResult Json(object value, int status = 200) =>
            Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);

        static IResult Answer(string error, object model) =>
            error == null ? Json(model) : Json(new ErrorMessage { Message = error }, StatusCodes.Status400BadRequest);

        static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync()) ?? Activator.CreateInstance<T>();
        }

        static string Base(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}/";

        static void Map(WebApplication app, Store store)
        {
            // Every call works on the store under its lock; bodies are read before it.
            IResult Locked(Func<IResult> work)
            {
                lock (store) return work();
            }
            void Post<T>(IEndpointRouteBuilder group, string path, Func<T, HttpRequest, IResult> work) =>
                group.MapPost(path, async (HttpRequest request) =>
                {
                    var model = await Body<T>(request);
                    return Locked(() => work(model, request));
                });
            void Get(IEndpointRouteBuilder group, string path, Func<object> work) => group.MapGet(path, () => Locked(() => Json(work())));
            IResult Open(int type, int requestId) => Locked(() => store.Open(type, requestId) is object model ? Json(model) : Results.NotFound());
            IResult Page(string kind, int userID, int selectedStatus, int pageIndex, int pageSize) => Locked(() =>
            {
                var all = store.List(kind, userID, selectedStatus);
                var size = pageSize > 0 ? pageSize : all.Count;
                return Json(all.Skip(pageIndex * size).Take(size).Select(r => store.Row(r, all.Count)).ToList());
            });

            // The company directory: an unknown or inactive code answers CompanyId 0.
            Post<Company>(app, "/api/Company/validatecompany", (query, request) =>
            {
                var code = query.CompanyIdentification?.Trim();
                var company = store.Seed.Companies.FirstOrDefault(c => c.IsActive != false && string.Equals(c.CompanyIdentification, code, StringComparison.OrdinalIgnoreCase));
                return Json(company == null ? new Company { CompanyIdentification = query.CompanyIdentification } : new Company
                {
                    CompanyId = company.CompanyId,
                    CompanyIdentification = company.CompanyIdentification,
                    CompanyName = company.CompanyName,
                    CompanyApi = Base(request) + "api/ESS/",
                    ShowAdvertisment = company.ShowAdvertisment,
                    IsActive = company.IsActive
                });
            });

            var ess = app.MapGroup("/api/ESS");

            // Sign-in, language and device token.
            Post<User>(ess, "getuser", (user, _) => Json(store.Login(user)));
            Post<User>(ess, "updateUserLanguage", (user, _) => Json(store.UpdateLanguage(user)));
            Post<User>(ess, "deleteUserToken", (user, _) => Json(store.DeleteToken(user)));
            Get(ess, "getSiteMap", () => store.Seed.SiteMap);

            // Request lists and the workflow.
            ess.MapGet("myrequest", (int userID, int selectedStatus, int pageIndex, int pageSize) => Page("request", userID, selectedStatus, pageIndex, pageSize));
            ess.MapGet("incomingrequest", (int userID, int selectedStatus, int pageIndex, int pageSize) => Page("incoming", userID, selectedStatus, pageIndex, pageSize));
            ess.MapGet("myrequestNo", (int userID, int selectedStatus) => Locked(() => Json(store.List("request", userID, selectedStatus).Count)));
            ess.MapGet("incomingrequestNo", (int userID, int selectedStatus) => Locked(() => Json(store.List("incoming", userID, selectedStatus).Count)));
            ess.MapGet("getWorkFlowSteps", (int workflowId) => Locked(() => Json(store.Steps(workflowId))));
            ess.MapGet("getWorkFlowSetup", (int employeeNo, int userId, int workflowId) => Locked(() => Json(store.Setup(employeeNo, userId, workflowId))));
            ess.MapGet("cancelWorkFlow", (int userId, int workflowId) => Locked(() => Json(store.Cancel(userId, workflowId))));
            Get(ess, "workflowStatusAction", () => store.Seed.WorkflowActions);
            ess.MapGet("confirmWorkflow", (int userId, int workflowId, string action, string remarks) =>
                Locked(() => Json(store.Confirm(userId, workflowId, action, remarks ?? ""))));
            ess.MapGet("getURLForRequest", (HttpRequest request, int requestID, int workflowID, int workflowType, int applicationNo) =>
                Json($"{Base(request)}ESS/Request?requestID={requestID}&workflowID={workflowID}&workflowType={workflowType}&applicationNo={applicationNo}"));

            // Annual, sick and other leave.
            ess.MapGet("annualLeaveRequestSetup", (int employeeNo, int workflow, int requestedDays) => Locked(() => Json(store.LeaveRuleFor(employeeNo, workflow, requestedDays))));
            ess.MapGet("openAnnualLeaveRequest", (int requestId) => Open(1, requestId));
            Post<AnnualLeave>(ess, "calculateAnnualLeave", (model, _) => Answer(store.Calculate(model), model));
            Post<AnnualLeave>(ess, "insertAnnualLeave", (model, _) => Answer(store.Submit(model), model));
            ess.MapGet("openSickLeaveRequest", (int requestId) => Open(2, requestId));
            Post<SickLeave>(ess, "calculateSickLeave", (model, _) => Answer(store.Calculate(model), model));
            Post<SickLeave>(ess, "insertSickLeave", (model, _) => Answer(store.Submit(model), model));
            Get(ess, "otherLeaveTypes", () => store.Seed.OtherLeaveTypes);
            ess.MapGet("openOtherLeaveRequest", (int requestId) => Open(3, requestId));
            Post<OtherLeave>(ess, "calculateleave", (model, _) => Answer(store.Calculate(model), model));
            Post<OtherLeave>(ess, "insertotherleave", (model, _) => Answer(store.Submit(model), model));

            // Permission, official duty, certificate, other HR service and attendance requests.
            Get(ess, "permissionTypes", () => store.Seed.PermissionTypes);
            Get(ess, "permissionReasons", () => store.Seed.PermissionReasons);
            ess.MapGet("openPermissionRequest", (int requestId) => Open(21, requestId));
            Post<Permission>(ess, "insertPermission", (model, _) => Answer(store.Submit(model), model));
            Get(ess, "officialDutyTypes", () => store.Seed.OfficialDutyTypes);
            Get(ess, "officialDutyReasons", () => store.Seed.OfficialDutyReasons);
            ess.MapGet("openOfficialDutyRequest", (int requestId) => Open(43, requestId));
            Post<OfficialDuty>(ess, "insertOfficialDuty", (model, _) => Answer(store.Submit(model), model));
            // CertificateCount answers the copies the employee may still ask for this year.
            ess.MapGet("certificateTypes", (int employeeNo) => Locked(() => Json(store.Seed.CertificateTypes.Select(t => new CertificateType
            {
                ID = t.ID,
                EDescription = t.EDescription,
                ADescription = t.ADescription,
                CertificateCount = Math.Max(store.CertificatesLeft(employeeNo, t, 0), 0),
                CerticateAmount = t.CerticateAmount,
                AcceptText = t.AcceptText
            }).ToList())));
            ess.MapGet("openCertificateRequest", (int requestId) => Open(54, requestId));
            Post<Certificate>(ess, "insertCertificate", (model, _) => Answer(store.Submit(model), model));
            Get(ess, "otherHumanResourceTypes", () => store.Seed.OtherHumanResourceTypes);
            ess.MapGet("openOtherHumanResourceRequest", (int requestId) => Open(32, requestId));
            Post<OtherHumanResource>(ess, "insertOtherHumanResourceRequest", (model, _) => Answer(store.Submit(model), model));
            // The app takes any JSON answer of insertAttendance for a stored punch, so a refusal is answered in plain text.
            Post<TrxAttendance>(ess, "insertAttendance", (model, _) => store.Submit(model) is string error
                ? Results.Content(error, "text/plain", Encoding.UTF8, StatusCodes.Status400BadRequest) : Json(model));

            // Inquiries.
            Post<SalarySlip>(ess, "getSalarySlipInformation", (query, _) => Json(store.SlipOf(query)));
            Post<LeaveHistory>(ess, "getLeaveHistoryInformation", (query, _) => Json(store.HistoryOf(query)));
            Post<LeaveBalance>(ess, "getLeaveBalanceInformation", (query, _) => Json(store.BalanceOf(query)));
            Post<Attendance>(ess, "getAttendanceInformation", (query, _) => Json(store.AttendanceOf(query)));

            // The web page of a request the app does not handle (the address getURLForRequest gives).
            app.MapGet("/ESS/Request", (int workflowID) => Locked(() =>
            {
                var r = store.ByWorkflow(workflowID);
                if (r == null)
                {
                    return Results.NotFound();
                }
                string Cell(object value) => "<td>" + WebUtility.HtmlEncode(Convert.ToString(value)) + "</td>";
                var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Request</title></head><body>");
                html.Append("<h1>").Append(WebUtility.HtmlEncode(store.Seed.WorkflowTypes.TryGetValue(r.Type, out var names) ? names[0] : r.Type.ToString()))
                    .Append(" no. ").Append(r.ApplicationNo).Append("</h1><table>")
                    .Append("<tr><th>Employee</th>").Append(Cell(store.Name(r.EmployeeNo)[0])).Append("</tr>")
                    .Append("<tr><th>Request</th>").Append(Cell(r.SubTypeE)).Append("</tr>")
                    .Append("<tr><th>Date</th>").Append(Cell(r.RequestDate.ToString("dd/MM/yyyy"))).Append("</tr>")
                    .Append("<tr><th>Status</th>").Append(Cell(Store.Statuses[r.Status][0])).Append("</tr>")
                    .Append("<tr><th>Details</th>").Append(Cell(JsonConvert.SerializeObject(r.Model))).Append("</tr></table><h2>History</h2><table>");
                foreach (var step in store.Steps(workflowID))
                {
                    html.Append("<tr>").Append(Cell(step.FullNameE)).Append(Cell(step.StatusE)).Append(Cell(step.ActionDate?.ToString("dd/MM/yyyy HH:mm"))).Append(Cell(step.Remarks)).Append("</tr>");
                }
                return Results.Content(html.Append("</table></body></html>").ToString(), "text/html", Encoding.UTF8);
            }));

            // What the app told the server about each user (device token, language), for tests that run the server apart.
            Get(app, "/debug/state", () => store.Sessions);
        }
    }
}
