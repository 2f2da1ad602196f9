/*
 * Sends each request form from the dashboard through a Session and checks both what the form
 * refuses and what reaches the server. Invalid input shows an inline label or an Input Error
 * alert, and where the store's request count is compared it must not grow. A valid Send returns a
 * request whose Model is checked field by field and then found in My requests through
 * AssertListed. Picked display texts arrive as ids, and dates and times from separate pickers are
 * combined into one DateTime. The last two tests cover a server refusal, which keeps the form open
 * and enabled, and an update, which returns to My requests and adds an Updated step.
 */
using System;
using System.IO;
using System.Linq;
using HrServer;
using Xunit;

namespace LanleRa.Tests
{
    /// <summary>
    /// The permission, official duty, certificate, other HR service and attendance request forms, run from the
    /// dashboard on the phone against the HR server.
    /// </summary>
    public class RequestFormTests
    {
        [Fact]
        public void PermissionRequestIsSentAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Permission request\"");
            session.Pick("Permission type", "Medical");
            session.Pick("Permission reason", "Doctor appointment");
            session.Set("date", "Permission date", "2026-12-15");
            session.Set("time", "From", "11:00");
            // A To time before the From time is caught on the form, as an inline label rather than
            // an alert.
            session.Set("time", "To", "10:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"The end time must be after the start time\"", session.Screen);
            session.Set("time", "To", "12:30");
            session.Type("placeholder \"Comments\"", "Dentist");
            var request = session.Send();
            var permission = Assert.IsType<Permission>(request.Model);
            // Medical and Doctor appointment are sent as ids 2 and 2, and the Comments text
            // becomes Remarks.
            Assert.Equal((2, 2, "Dentist"), (permission.PermissionType, permission.ReasonID, permission.Remarks));
            // The permission date is combined with each time: that day at 11:00 and at 12:30.
            Assert.Equal(new DateTime(2026, 12, 15, 11, 0, 0), permission.TimeFrom);
            Assert.Equal(new DateTime(2026, 12, 15, 12, 30, 0), permission.TimeTo);
            session.AssertListed(request, "Permission");
        }

        [Fact]
        public void OfficialDutyRequestIsSentWithItsAttachmentAndListed()
        {
            // The photo folder is made here rather than by a helper, so the finally block can
            // delete it.
            var photos = Directory.CreateTempSubdirectory("lanlera-photos").FullName;
            var photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==");
            File.WriteAllBytes(Path.Combine(photos, "ticket.png"), photo);
            try
            {
                // Declared inside try, the session is disposed at the end of that block, before
                // finally deletes the folder it reads from.
                using var session = new Session(photos);
                session.SignIn();
                session.Tap("button \"Official duty request\"");
                session.Pick("Official duty type", "Travel duty");
                session.Pick("Official duty reason", "Site visit");
                session.Set("date", "Date from", "2026-12-16");
                // A Date to before Date from is refused with its own message.
                session.Set("date", "Date to", "2026-12-15");
                session.Set("time", "From", "08:00");
                session.Set("time", "To", "16:00");
                session.Tap("button \"Send request\"");
                Assert.Contains("label \"The end date must not be before the start date\"", session.Screen);
                session.Set("date", "Date to", "2026-12-17");
                session.Tap("button \"Select\"");
                session.Do("answer Gallery");
                // The added photo is listed under an OfficialDuty_ name.
                Assert.Contains("label \"OfficialDuty_", session.Screen);
                var request = session.Send();
                var duty = Assert.IsType<OfficialDuty>(request.Model);
                Assert.Equal((2, 2), (duty.PermissionType, duty.ReasonID));
                // TimeTo combines Date to with the To time, so the corrected end day appears here.
                Assert.Equal(new DateTime(2026, 12, 17, 16, 0, 0), duty.TimeTo);
                // The single attachment carries the file's bytes unchanged.
                Assert.Equal(photo, Assert.Single(duty.Attachments).AttachmentByte);
                session.AssertListed(request, "Official Duty");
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
            session.Pick("Certificate type", "Attested experience certificate");
            // Picking this type shows its accept text with the per-copy price. It also fills
            // Amount with 50.0 as a disabled entry, the item right after the Amount caption.
            Assert.Contains("label \"I accept that 50 AED a copy is deducted from my salary\"", session.Screen);
            Assert.Contains($"[{session.Find("label \"Amount\"") + 1}] entry \"50.0\" (disabled)", session.Screen);
            session.Type("placeholder \"Addressed to (English)\"", "British Embassy");
            session.Type("placeholder \"Addressed to (Arabic)\"", "السفارة البريطانية");
            session.Tap("button \"Send request\"");
            // A type with an accept text cannot be sent unticked.
            Assert.Contains("label \"Please tick to accept the terms of this certificate\"", session.Screen);
            // Find returns the item number of the first check box, and "check n" ticks it.
            session.Do($"check {session.Find("check ")}");
            var request = session.Send();
            var certificate = Assert.IsType<Certificate>(request.Model);
            Assert.Equal((3, 50m, true), (certificate.CertificateTypeID, certificate.Amount, certificate.TickAccept));
            Assert.Equal(("British Embassy", "السفارة البريطانية"), (certificate.CertificateToE, certificate.CertificateToA));
            session.AssertListed(request, "Certificate");
        }

        [Fact]
        public void OtherHumanResourceRequestIsSentAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Request to HR\"");
            session.Tap("button \"Send request\"");
            // This form reports the missing type as an alert, which must be answered before going
            // on.
            Assert.Contains("alert \"Input Error\": \"Please select the request type\"", session.Screen);
            session.Do("answer 1");
            // The only check box on this form sets IsImportant, as the assert below shows.
            session.Do($"check {session.Find("check ")}");
            session.Pick("Request type", "Bank account update");
            session.Type("placeholder \"Addressed to\"", "Payroll section");
            var request = session.Send();
            var service = Assert.IsType<OtherHumanResource>(request.Model);
            // Bank account update is sent as type 1, and the Addressed to text as
            // AdditionalInformation.
            Assert.Equal((1, true, "Payroll section"), (service.RequestTypeID, service.IsImportant, service.AdditionalInformation));
            session.AssertListed(request, "HR Service");
        }

        [Fact]
        public void AttendanceCheckInAndCheckOutAreSentAsTwoPunches()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Attendance request\"");
            session.Tap("button \"Check in\"");
            // Check in without remarks is refused with a label.
            Assert.Contains("label \"Please enter your remarks\"", session.Screen);
            session.Type("placeholder \"Comments\"", "Card left at home");
            // Send is given the button to tap; the form is then reopened for the second punch.
            session.Send("Check in");
            session.Tap("button \"Attendance request\"");
            session.Type("placeholder \"Comments\"", "Gate reader down");
            session.Send("Check out");
            // Punch requests are read in store order: check in first as type 1, then check out as
            // type 2.
            var punches = session.Store.Requests.Where(r => r.Model is TrxAttendance).ToList();
            Assert.Equal(new[] { (1, "Card left at home"), (2, "Gate reader down") },
                punches.Select(r => (((TrxAttendance)r.Model).TrxType, ((TrxAttendance)r.Model).Remarks)));
            Assert.All(punches, r => Assert.Equal(1001, r.EmployeeNo));
            // Only the check out is looked for in My requests.
            session.AssertListed(punches[1], "Attendance Request");
        }

        [Fact]
        public void TypeAndReasonAreRequiredButTheTickOnlyWithAnAcceptText()
        {
            using var session = new Session();
            // The count taken before SignIn lets the test show that the refused sends stored
            // nothing.
            int stored = session.Store.Requests.Count;
            session.SignIn();
            session.Tap("button \"Permission request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the permission type\"", session.Screen);
            session.Pick("Permission type", "Personal");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the permission reason\"", session.Screen);
            session.Do("back");
            session.Tap("button \"Official duty request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the official duty type\"", session.Screen);
            session.Pick("Official duty type", "Local duty");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the official duty reason\"", session.Screen);
            session.Do("back");
            // None of the refused permission or official duty sends added a request.
            Assert.Equal(stored, session.Store.Requests.Count);
            session.Tap("button \"Certificate request\"");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"Please select the certificate type\"", session.Screen);
            session.Pick("Certificate type", "Salary certificate");
            // The salary certificate is sent without a tick and arrives with TickAccept false,
            // because this type shows no accept text.
            Assert.False(Assert.IsType<Certificate>(session.Send().Model).TickAccept);
        }

        [Fact]
        public void OfficialDutyTimesCountWithTheirDates()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Official duty request\"");
            session.Pick("Official duty type", "Training");
            session.Pick("Official duty reason", "Training course");
            session.Set("date", "Date from", "2026-12-15");
            session.Set("date", "Date to", "2026-12-15");
            session.Set("time", "From", "16:00");
            // On a single day, 16:00 to 09:00 runs backwards and is refused.
            session.Set("time", "To", "09:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("label \"The end time must be after the start time\"", session.Screen);
            // Moving Date to one day later turns the same times into an overnight span, which is
            // accepted.
            session.Set("date", "Date to", "2026-12-16");
            var duty = Assert.IsType<OfficialDuty>(session.Send().Model);
            // Each time keeps its own date: From on the start day and To on the next.
            Assert.Equal((new DateTime(2026, 12, 15, 16, 0, 0), new DateTime(2026, 12, 16, 9, 0, 0)), (duty.TimeFrom.Value, duty.TimeTo.Value));
        }

        [Fact]
        public void ARefusedRequestStaysOnItsFormWithTheServersAnswer()
        {
            using var session = new Session();
            int stored = session.Store.Requests.Count;
            session.SignIn();
            session.Tap("button \"Permission request\"");
            session.Pick("Permission type", "Personal");
            session.Pick("Permission reason", "Family matter");
            session.Set("date", "Permission date", "2026-12-15");
            // This permission passes the form's own checks, so the refusal below comes from the
            // server's monthly limit.
            session.Set("time", "From", "13:00");
            session.Set("time", "To", "16:00");
            session.Tap("button \"Send request\"");
            Assert.Contains("alert \"Input Error\": \"Permissions may not exceed 4 hours a month", session.Screen);
            session.Do("answer 1");
            // The form stays open with its controls enabled again, and nothing is stored.
            Assert.Contains("== PermissionRequest", session.Screen);
            Assert.DoesNotContain("(disabled)", session.Screen);
            Assert.Equal(stored, session.Store.Requests.Count);
        }

        [Fact]
        public void AnUpdatedOfficialDutyReturnsToMyRequests()
        {
            using var session = new Session();
            // Picks the first pending request of type 43 in the seeded store. The asserts at the
            // end read this same object after the edit.
            var request = session.Store.Requests.First(r => r.Type == 43 && r.Status == Store.Pending);
            session.SignIn();
            session.Do("menu");
            session.Tap("My requests");
            session.OpenFromMyRequests(request.ApplicationNo, "OfficialDutyRequest");
            session.Tap("button \"Edit request\"");
            // The remarks entry is found by its current text.
            session.Type("entry \"Customer service conference\"", "Customer service conference, Dubai");
            session.Tap("button \"Update request\"");
            Assert.Contains(Session.Sent, session.Screen);
            session.Do("answer 1");
            Assert.Contains("== EmployeeRequests", session.Screen);
            // Back from My requests must not return to the edited form.
            session.Do("back");
            Assert.Contains("== EmployeeRequests", session.Screen);
            Assert.Equal("Customer service conference, Dubai", ((OfficialDuty)request.Model).Remarks);
            // The update adds an Updated step at the end of the request's history.
            Assert.Equal(Store.Updated, request.Steps.Last().StatusID);
        }
    }
}
