/*
 * Drives the request workflow screens against the HR server's Store. It covers paging the lists,
 * opening a request read-only with its history, editing, cancelling, manager actions, requests
 * handed to the website, and alerts when the server stops. Row and View find a list row in the
 * screen text by its application number label, so tests name requests by number rather than by
 * screen position. Many checks read both the screen and the Store, whose request status and steps
 * change as the app sends actions.
 */
using System.Linq;
using System.Text.RegularExpressions;
using HrServer;
using Xunit;

namespace LanleRa.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Single throws unless exactly one stored request has this number.
        /// </summary>
        private static StoredRequest Request(Session session, int applicationNo) =>
            session.Store.Requests.Single(r => r.ApplicationNo == applicationNo);

        private static void Open(Session session, string menuItem)
        {
            session.Do("menu");
            session.Tap(menuItem);
        }

        /// <summary>The lines of the list row with the application number, up to its View button.</summary>
        private static string Row(Session session, int applicationNo)
        {
            // Each screen line reads "[n] text"; unlike Session.Find, this pattern keeps brackets
            // inside the text, so "[12] label \"26015\"" gives 12 and label "26015".
            var lines = Regex.Matches(session.Screen, @"\[(\d+)\] ([^\r\n]*)").ToList();
            // The row starts at the label that is exactly the quoted number.
            int start = lines.FindIndex(m => m.Groups[2].Value == $"label \"{applicationNo}\"");
            Assert.True(start >= 0, $"no request {applicationNo} on the screen:\n{session.Screen}");
            // The search for the row's end begins at its start, so View buttons of earlier rows
            // are skipped and the first later one closes the row.
            int end = lines.FindIndex(start, m => m.Groups[2].Value.StartsWith("button \"View request\""));
            // The count includes the button line: start 5 and end 14 keep ten lines.
            return string.Join("\n", lines.Skip(start).Take(end - start + 1).Select(m => m.Value));
        }

        /// <summary>Taps the View button of the list row with the application number.</summary>
        private static string View(Session session, int applicationNo) =>
            session.Do("tap " + Regex.Match(Row(session, applicationNo).Split('\n').Last(), @"\d+").Value);

        [Fact]
        public void MyRequestsPagesAndOpensARequestReadOnlyWithItsHistory()
        {
            using var session = new Session();
            session.SignIn();
            Open(session, "My requests");
            // The tenth row, the last of the first page, appeared, so the second page came.
            Assert.Contains("list (15 rows)", session.Screen);
            Assert.Contains("... 5 more rows", session.Screen);
            // The one list is as tall as fifteen rows of 185 each.
            Assert.Equal(new[] { 15 * 185d }, InquiryTests.ListHeights(session));
            var first = Row(session, 26015);
            Assert.Contains("label \"Omar Haddad\"", first);
            Assert.Contains("label \"HR Service\"", first);
            // The date label of the row must carry the year 2026.
            Assert.Matches("label \"[^\"]*2026", first);
            Assert.Contains("label \"Pending\"", first);
            // Scrolling list 1 shows the remaining rows, so the "more rows" line goes away.
            session.Do("scroll 1");
            Assert.DoesNotContain("more rows", session.Screen);
            Assert.Contains("label \"Sick Leave\"", Row(session, 26002));
            // A request opened from My requests is read-only: its entries are disabled, and no
            // edit, cancel or action buttons appear.
            View(session, 26002);
            Assert.Contains("== SickLeaveRequest", session.Screen);
            Assert.Contains("entry \"Flu\" (disabled)", session.Screen);
            Assert.DoesNotContain("Edit request", session.Screen);
            Assert.DoesNotContain("Cancel request", session.Screen);
            Assert.DoesNotContain("Submit Action", session.Screen);
            // History is searched from the "Request history" heading on, so the labels found
            // belong to the history and not to the form.
            var history = session.Screen.Substring(session.Screen.IndexOf("Request history"));
            Assert.Contains("label \"Submitted\"", history);
            Assert.Contains("label \"Lina Nasser\"", history);
            Assert.Contains("label \"Approved\"", history);
            Assert.Contains("label \"Get well soon\"", history);
            Assert.Contains("label \"medical-report.png\"", session.Screen);
            // View on the attachment saves the file, and the phone shows "file saved".
            session.Tap("button \"View\"");
            Assert.Contains("file saved", session.Screen);
        }

        [Fact]
        public void EditUnlocksAnOpenedRequestAndUpdateSendsTheChange()
        {
            using var session = new Session();
            session.SignIn();
            Open(session, "My requests");
            View(session, 26015);
            Assert.Contains("entry \"Salary account changed\" (disabled)", session.Screen);
            Assert.DoesNotContain("Update request", session.Screen);
            // Edit request enables the form and swaps the buttons: Update request appears, while
            // Cancel request and the history go away.
            session.Tap("button \"Edit request\"");
            Assert.Contains("button \"Update request\"", session.Screen);
            Assert.DoesNotContain("Cancel request", session.Screen);
            Assert.DoesNotContain("Request history", session.Screen);
            session.Type("entry \"Salary account changed\"", "Please pay into the new account");
            session.Tap("button \"Update request\"");
            // After the alert the app is back on My requests; the store holds the new Remarks, and
            // on reopening an Updated step shows in the history.
            session.Do("answer 1");
            Assert.Contains("== EmployeeRequests", session.Screen);
            Assert.Equal("Please pay into the new account", ((OtherHumanResource)Request(session, 26015).Model).Remarks);
            View(session, 26015);
            Assert.Contains("entry \"Please pay into the new account\" (disabled)", session.Screen);
            Assert.Contains("label \"Updated\"", session.Screen);
        }

        [Fact]
        public void CancelStopsTheRequestAndTheAlertAnswersLandWhereTheCodeSays()
        {
            using var session = new Session();
            session.SignIn();
            Open(session, "My requests");
            View(session, 26014);
            session.Tap("button \"Cancel request\"");
            // The alert answers choose where the app lands: "Go to my Requests" opens My requests,
            // and "Home" opens the dashboard.
            Assert.Contains("-- alert \"Success\": \"The Request has been Cancelled Successfully\"", session.Screen);
            session.Do("answer Go to my Requests");
            Assert.Contains("== EmployeeRequests", session.Screen);
            Assert.Equal(Store.Cancelled, Request(session, 26014).Status);
            View(session, 26015);
            session.Tap("button \"Cancel request\"");
            session.Do("answer Home");
            Assert.Contains("== DashboardPage", session.Screen);
            // Leaving through Home leaves AppSettings.workflowId at 0.
            Assert.Equal(0, AppSettings.workflowId);
            Open(session, "My requests");
            Assert.Contains("label \"Cancelled\"", Row(session, 26014));
            Assert.Contains("label \"Cancelled\"", Row(session, 26015));
            // A cancelled request may no longer be edited or cancelled.
            View(session, 26015);
            Assert.DoesNotContain("Edit request", session.Screen);
            Assert.DoesNotContain("Cancel request", session.Screen);
            Assert.Contains("label \"Cancelled\"", session.Screen);
        }

        [Fact]
        public void ManagerApprovesRejectsAndReturnsWithRemarksAndTheEmployeeSeesThem()
        {
            using var session = new Session();
            session.SignIn("1002", "lina123");
            Open(session, "Incoming requests");
            // User 1002 starts with four incoming requests; each action below removes one, leaving
            // one at the end.
            Assert.Contains("list (4 rows)", session.Screen);
            // The alert names the action sent: the display value, with "Returned" sent as "Return".
            foreach (var (applicationNo, action, remarks, sent, answer) in new[]
            {
                (26015, "Approve", "Bank informed", "Approved", "Home"),
                (26014, "Reject", "Budget is frozen", "Rejected", "Go to Incoming Requests"),
                (26011, "Return", "Please shorten it", "Return", "Home"),
            })
            {
                View(session, applicationNo);
                Assert.DoesNotContain("Edit request", session.Screen);
                Assert.DoesNotContain("Cancel request", session.Screen);
                // Picks the action by its display name before typing the comments and submitting.
                session.Do($"pick {session.Find("picker \"Select An Action\"")} {action}");
                session.Type("placeholder \"Comments\"", remarks);
                session.Tap("button \"Submit Action\"");
                Assert.Contains($"\"The Request has been {sent} Successfully\"", session.Screen);
                session.Do("answer " + answer);
                // "Home" lands on the dashboard, and the other answer lands on Incoming requests.
                Assert.Contains(answer == "Home" ? "== DashboardPage" : "== EmployeeIncomingRequests", session.Screen);
                Open(session, "Incoming requests");
                // A request that has been acted on leaves the incoming list.
                Assert.DoesNotContain($"label \"{applicationNo}\"", session.Screen);
            }
            Assert.Contains("list (1 rows)", session.Screen);

            Open(session, "Home");
            // Signs in again as 1001 to see the decisions as the employee sees them, with a Return
            // shown as Returned.
            session.Tap("Log out");
            session.Type("placeholder \"User name\"", "1001");
            session.Type("(password)", "omar123");
            session.Tap("button \"Login\"");
            Open(session, "My requests");
            Assert.Contains("label \"Approved\"", Row(session, 26015));
            Assert.Contains("label \"Rejected\"", Row(session, 26014));
            Assert.Contains("label \"Returned\"", Row(session, 26011));
            View(session, 26014);
            // Reads from the last label of the approver's name, which is the newest history step,
            // so the check sees the decision rather than earlier steps.
            var decision = session.Screen.Substring(session.Screen.LastIndexOf("label \"Lina Nasser\""));
            Assert.Contains("label \"Rejected\"", decision);
            Assert.Contains("label \"Budget is frozen\"", decision);
        }

        [Fact]
        public void RequestTypeTheAppDoesNotHandleOffersTheWebsite()
        {
            using var session = new Session();
            session.SignIn();
            Open(session, "My requests");
            View(session, 26010);
            // Request 26010 has a type the app does not open, so an alert offers Back or the
            // website instead of a form.
            Assert.Contains("-- alert \"Message\": \"This request isn't available on the mobile app\"", session.Screen);
            session.Do("answer Back");
            Assert.Contains("== EmployeeRequests", session.Screen);
            // Back returns to My requests with workflowId at 0.
            Assert.Equal(0, AppSettings.workflowId);
            View(session, 26010);
            session.Do("answer Open request on website");
            var loan = Request(session, 26010);
            Assert.Contains("== WebViewPage", session.Screen);
            // The web address is the server's base URL with the request ID, workflow ID, workflow
            // type 70 and application number as query values.
            Assert.Contains($"web {session.Server.Urls.First()}/ESS/Request?requestID={loan.RequestID}&workflowID={loan.WorkflowID}&workflowType=70&applicationNo=26010", session.Screen);
            // "back" leaves the web page for My requests.
            session.Do("back");
            Assert.Contains("== EmployeeRequests", session.Screen);
        }

        [Fact]
        public void ListsLoadTheNextPageOnlyWhenTheirLastRowAppears()
        {
            using var session = new Session();
            var store = session.Store;
            for (int i = 0; i < 6; i++)
            {
                // Submit returns null when the store accepts the request; six more requests raise
                // the fifteen to 21.
                Assert.Null(store.Submit(new OtherHumanResource { EmployeeNo = 1001, RequestTypeID = 2, Remarks = "Address change " + i }));
            }
            session.SignIn();
            Open(session, "My requests");
            // Pages hold ten rows: opening loads ten, the tenth appears and brings the next ten,
            // giving 20. The first scroll shows row 20 and brings the last row, giving 21; the
            // second scroll adds nothing.
            Assert.Contains("list (20 rows)", session.Screen);
            session.Do("scroll 1");
            Assert.Contains("list (21 rows)", session.Screen);
            session.Do("scroll 1");
            Assert.Contains("list (21 rows)", session.Screen);
            // Every five-digit label starting with 2 is an application number; 21 found and 21
            // distinct means no page was added twice.
            var numbers = Regex.Matches(session.Screen, @"label ""(2\d{4})""").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(21, numbers.Distinct().Count());
            Assert.Equal(21, numbers.Count);
        }

        [Fact]
        public void ListsAndWorkflowTellAFailedServerCall()
        {
            using (var session = new Session())
            {
                for (int i = 0; i < 6; i++)
                {
                    Assert.Null(session.Store.Submit(new OtherHumanResource { EmployeeNo = 1001, RequestTypeID = 2, Remarks = "Address change " + i }));
                }
                session.SignIn();
                Open(session, "My requests");
                View(session, 26015);
                // With the server stopped, each later call fails in its own way: Cancel shows an
                // Input Error alert, paging and opening show "Something went wrong", and the
                // incoming list stays empty.
                session.Server.StopAsync().GetAwaiter().GetResult();
                session.Tap("button \"Cancel request\"");
                Assert.Contains("-- alert \"Input Error\": \"An Issue Has Occured\"", session.Screen);
                session.Do("answer 1");
                session.Do("back");
                // With 20 of 21 rows loaded, this scroll asks for the third page, which fails.
                session.Do("scroll 1");
                Assert.Contains("Something went wrong", session.Screen);
                session.Do("answer 1");
                View(session, 26002);
                Assert.Contains("Something went wrong", session.Screen);
                session.Do("answer 1");
                Assert.Contains("== EmployeeRequests", session.Screen);
                Open(session, "Incoming requests");
                Assert.Contains("Something went wrong", session.Screen);
                session.Do("answer 1");
                Assert.Contains("== EmployeeIncomingRequests", session.Screen);
                Assert.Contains("list (0 rows)", session.Screen);
            }
            // A fresh session, with its own running server, checks that a manager action fails the
            // same way.
            using (var session = new Session())
            {
                session.SignIn("1002", "lina123");
                Open(session, "Incoming requests");
                View(session, 26015);
                session.Do($"pick {session.Find("picker \"Select An Action\"")} Approve");
                session.Server.StopAsync().GetAwaiter().GetResult();
                session.Tap("button \"Submit Action\"");
                Assert.Contains("-- alert \"Input Error\": \"An Issue Has Occured\"", session.Screen);
            }
        }

        [Fact]
        public void AnUpdatedReturnedRequestGoesBackToTheApprover()
        {
            using var session = new Session();
            var store = session.Store;
            var request = Request(session, 26015);
            // Approver 502 returns the request directly in the store with a remark, and the
            // request then leaves 502's incoming list.
            Assert.True(store.Confirm(502, request.WorkflowID, "Return", "Which bank?"));
            Assert.DoesNotContain(request, store.List("incoming", 502, 2));
            session.SignIn();
            Open(session, "My requests");
            View(session, 26015);
            Assert.Contains("label \"Which bank?\"", session.Screen);
            session.Tap("button \"Edit request\"");
            // Updating a returned request resubmits it: the status becomes Pending again, the
            // steps run Submitted, Returned, Resubmitted, Pending, and the request is back in
            // 502's list.
            session.Type("entry \"New IBAN", "National Bank IBAN AE070331234567890123456");
            session.Tap("button \"Update request\"");
            session.Do("answer 1");
            Assert.Equal(Store.Pending, request.Status);
            Assert.Equal(new[] { Store.Submitted, Store.Returned, Store.Resubmitted, Store.Pending }, request.Steps.Select(s => s.StatusID));
            Assert.Contains(request, store.List("incoming", 502, 2));
        }
    }
}
