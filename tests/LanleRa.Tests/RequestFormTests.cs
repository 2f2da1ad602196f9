using System;
using System.IO;
using System.Linq;
using System.Threading;
using HrServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LanleRa.Tests
{
    /// <summary>
    /// The permission, official duty, certificate, other HR service and attendance request forms, run from the
    /// dashboard on the phone against the HR server.
    /// </summary>
    public class RequestFormTests
    {
        private const string Sent = "alert \"Message\": \"The request has been sent successfully\"";

        private static Store StoreOf(Session session) => session.Server.Services.GetRequiredService<Store>();

        private static void Pick(Session session, string picker, string item) =>
            session.Do($"pick {session.Find($"picker \"{picker}\"")} {item}");

        /// <summary>Sets the date or time picker that follows a label.</summary>
        private static void Set(Session session, string command, string label, string value) =>
            session.Do($"{command} {session.Find($"label \"{label}\"") + 1} {value}");

        /// <summary>Sends the form, reads the answer and lands on the dashboard.</summary>
        private static void Send(Session session, string button = "Send request")
        {
            session.Tap($"button \"{button}\"");
            Assert.Contains(Sent, session.Screen);
            session.Do("answer 1");
            Assert.Contains("== DashboardPage", session.Screen);
        }

        /// <summary>Opens My requests and checks that the request is listed with its type.</summary>
        private static void AssertListed(Session session, StoredRequest request, string type)
        {
            session.Do("menu");
            session.Tap("My requests");
            int number = session.Find($"label \"{request.ApplicationNo}\"");
            Assert.Contains($"[{number + 4}] label \"{type}\"", session.Screen);
        }

        /// <summary>My requests opens a request a moment after the tap; waits for its page.</summary>
        private static void OpenFromMyRequests(Session session, int applicationNo, string page)
        {
            int number = session.Find($"label \"{applicationNo}\"");
            session.Do($"tap {number + 9}");
            for (int i = 0; i < 20 && !session.Screen.Contains($"== {page}"); i++)
            {
                Thread.Sleep(250);
                session.Do("show");
            }
            Assert.Contains($"== {page}", session.Screen);
        }

        [Fact]
        public void PermissionRequestIsSentAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Permission request\"");
            Pick(session, "Permission type", "Medical");
            Pick(session, "Permission reason", "Doctor appointment");
            Set(session, "date", "Permission date", "2026-12-15");
            Set(session, "time", "From", "11:00");
            Set(session, "time", "To", "10:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"The end time must be after the start time\"", session.Screen);
            Set(session, "time", "To", "12:30");
            session.Type("placeholder \"Comments\"", "Dentist");
            Send(session);
            var request = StoreOf(session).Requests.Last();
            var permission = Assert.IsType<Permission>(request.Model);
            Assert.Equal((2, 2, "Dentist"), (permission.PermissionType, permission.ReasonID, permission.Remarks));
            Assert.Equal(new DateTime(2026, 12, 15, 11, 0, 0), permission.TimeFrom);
            Assert.Equal(new DateTime(2026, 12, 15, 12, 30, 0), permission.TimeTo);
            AssertListed(session, request, "Permission");
        }

        [Fact]
        public void OfficialDutyRequestIsSentWithItsAttachmentAndListed()
        {
            var photos = Directory.CreateTempSubdirectory("lanlera-photos").FullName;
            var photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==");
            File.WriteAllBytes(Path.Combine(photos, "ticket.png"), photo);
            try
            {
                using var session = new Session(photos);
                session.SignIn();
                session.Tap("button \"Official duty request\"");
                Pick(session, "Official duty type", "Travel duty");
                Pick(session, "Official duty reason", "Site visit");
                Set(session, "date", "Date from", "2026-12-16");
                Set(session, "date", "Date to", "2026-12-15");
                Set(session, "time", "From", "08:00");
                Set(session, "time", "To", "16:00");
                session.Tap("button \"Send request\"");
                Assert.Contains("label \"The end date must not be before the start date\"", session.Screen);
                Set(session, "date", "Date to", "2026-12-17");
                session.Tap("button \"Select\"");
                session.Do("answer Gallery");
                Assert.Contains("label \"OfficialDuty_", session.Screen);
                Send(session);
                var request = StoreOf(session).Requests.Last();
                var duty = Assert.IsType<OfficialDuty>(request.Model);
                Assert.Equal((2, 2), (duty.PermissionType, duty.ReasonID));
                Assert.Equal(new DateTime(2026, 12, 17, 16, 0, 0), duty.TimeTo);
                Assert.Equal(photo, Assert.Single(duty.Attachments).AttachmentByte);
                AssertListed(session, request, "Official Duty");
            }
            finally
            {
                Directory.Delete(photos, true);
            }
        }

        [Fact]
        public void CertificateRequestIsSentOnceItsTermsAreAcceptedAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Certificate request\"");
            Pick(session, "Certificate type", "Attested experience certificate");
            Assert.Contains("label \"I accept that 50 AED a copy is deducted from my salary\"", session.Screen);
            Assert.Contains($"[{session.Find("label \"Amount\"") + 1}] entry \"50.0\" (disabled)", session.Screen);
            session.Type("placeholder \"Addressed to (English)\"", "British Embassy");
            session.Type("placeholder \"Addressed to (Arabic)\"", "السفارة البريطانية");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please tick to accept the terms of this certificate\"", session.Screen);
            session.Do($"check {session.Find("check ")}");
            Send(session);
            var request = StoreOf(session).Requests.Last();
            var certificate = Assert.IsType<Certificate>(request.Model);
            Assert.Equal((3, 50m, true), (certificate.CertificateTypeID, certificate.Amount, certificate.TickAccept));
            Assert.Equal(("British Embassy", "السفارة البريطانية"), (certificate.CertificateToE, certificate.CertificateToA));
            AssertListed(session, request, "Certificate");
        }

        [Fact]
        public void OtherHumanResourceRequestIsSentAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Request to HR\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("alert \"Input Error\": \"Please select the request type\"", session.Screen);
            session.Do("answer 1");
            session.Do($"check {session.Find("check ")}");
            Pick(session, "Request type", "Bank account update");
            session.Type("placeholder \"Addressed to\"", "Payroll section");
            Send(session);
            var request = StoreOf(session).Requests.Last();
            var service = Assert.IsType<OtherHumanResource>(request.Model);
            Assert.Equal((1, true, "Payroll section"), (service.RequestTypeID, service.IsImportant, service.AdditionalInformation));
            AssertListed(session, request, "HR Service");
        }

        [Fact]
        public void AttendanceCheckInAndCheckOutAreSentAsTwoPunches()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Attendance request\"");
            session.Tap("button \"Check in\"");
            Assert.Contains("label \"Please enter your remarks\"", session.Screen);
            session.Type("placeholder \"Comments\"", "Card left at home");
            Send(session, "Check in");
            session.Tap("button \"Attendance request\"");
            session.Type("placeholder \"Comments\"", "Gate reader down");
            Send(session, "Check out");
            var punches = StoreOf(session).Requests.Where(r => r.Model is TrxAttendance).ToList();
            Assert.Equal(new[] { (1, "Card left at home"), (2, "Gate reader down") },
                punches.Select(r => (((TrxAttendance)r.Model).TrxType, ((TrxAttendance)r.Model).Remarks)));
            Assert.All(punches, r => Assert.Equal(1001, r.EmployeeNo));
            AssertListed(session, punches[1], "Attendance Request");
        }

        [Fact]
        public void TypeAndReasonAreRequiredButTheTickOnlyWithAnAcceptText()
        {
            using var session = new Session();
            int stored = StoreOf(session).Requests.Count;
            session.SignIn();
            session.Tap("button \"Permission request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the permission type\"", session.Screen);
            Pick(session, "Permission type", "Personal");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the permission reason\"", session.Screen);
            session.Do("back");
            session.Tap("button \"Official duty request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the official duty type\"", session.Screen);
            Pick(session, "Official duty type", "Local duty");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the official duty reason\"", session.Screen);
            session.Do("back");
            Assert.Equal(stored, StoreOf(session).Requests.Count);
            session.Tap("button \"Certificate request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the certificate type\"", session.Screen);
            Pick(session, "Certificate type", "Salary certificate");
            Send(session);
            Assert.False(Assert.IsType<Certificate>(StoreOf(session).Requests.Last().Model).TickAccept);
        }

        [Fact]
        public void OfficialDutyTimesCountWithTheirDates()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Official duty request\"");
            Pick(session, "Official duty type", "Training");
            Pick(session, "Official duty reason", "Training course");
            Set(session, "date", "Date from", "2026-12-15");
            Set(session, "date", "Date to", "2026-12-15");
            Set(session, "time", "From", "16:00");
            Set(session, "time", "To", "09:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"The end time must be after the start time\"", session.Screen);
            Set(session, "date", "Date to", "2026-12-16");
            Send(session);
            var duty = Assert.IsType<OfficialDuty>(StoreOf(session).Requests.Last().Model);
            Assert.Equal((new DateTime(2026, 12, 15, 16, 0, 0), new DateTime(2026, 12, 16, 9, 0, 0)), (duty.TimeFrom.Value, duty.TimeTo.Value));
        }

        [Fact]
        public void ARefusedRequestStaysOnItsFormWithTheServersAnswer()
        {
            using var session = new Session();
            int stored = StoreOf(session).Requests.Count;
            session.SignIn();
            session.Tap("button \"Permission request\"");
            Pick(session, "Permission type", "Personal");
            Pick(session, "Permission reason", "Family matter");
            Set(session, "date", "Permission date", "2026-12-15");
            Set(session, "time", "From", "13:00");
            Set(session, "time", "To", "16:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("alert \"Input Error\": \"Permissions may not exceed 4 hours a month", session.Screen);
            session.Do("answer 1");
            Assert.Contains("== PermissionRequest", session.Screen);
            Assert.DoesNotContain("(disabled)", session.Screen);
            Assert.Equal(stored, StoreOf(session).Requests.Count);
        }

        [Fact]
        public void AnUpdatedOfficialDutyReturnsToMyRequests()
        {
            using var session = new Session();
            var request = StoreOf(session).Requests.First(r => r.Type == 43 && r.Status == Store.Pending);
            session.SignIn();
            session.Do("menu");
            session.Tap("My requests");
            OpenFromMyRequests(session, request.ApplicationNo, "OfficialDutyRequest");
            session.Tap("button \"Edit request\"");
            session.Type("entry \"Customer service conference\"", "Customer service conference, Dubai");
            session.Tap("button \"Update request\"");
            Assert.Contains(Sent, session.Screen);
            session.Do("answer 1");
            Assert.Contains("== EmployeeRequests", session.Screen);
            session.Do("back");
            Assert.Contains("== EmployeeRequests", session.Screen);
            Assert.Equal("Customer service conference, Dubai", ((OfficialDuty)request.Model).Remarks);
            Assert.Equal(Store.Updated, request.Steps.Last().StatusID);
        }
    }
}
