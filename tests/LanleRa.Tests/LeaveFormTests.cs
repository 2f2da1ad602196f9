/*
 * Fills the leave forms through a Session, with the server doing the leave calculation. Each test
 * opens a form from the dashboard, sets its fields, taps Calculate leave and reads figures from
 * the popup with Value. Send then returns a request record whose Model, Days and dates are
 * compared, and AssertListed finds it under its title. Sessions built with Photos() get a temp
 * folder holding the two PNGs; AddPhoto picks from it through the Camera or Gallery answer, and
 * ViewAttachment reads back the file the phone saves. Seed rules changed before SignIn decide
 * which fields and checks a form has.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using HrServer;
using Xunit;

namespace LanleRa.Tests
{
    /// <summary>
    /// The annual, sick and other leave forms with their calculation popups and attachments, run from the
    /// dashboard on the phone against the HR server; then the form rules they rest on.
    /// </summary>
    public class LeaveFormTests
    {
        /// <summary>Two tiny PNG photos (a red and a blue pixel).</summary>
        private static readonly byte[][] Pngs =
        {
            Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"),
            Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYPgPAAEDAQAIicLsAAAAAElFTkSuQmCC")
        };

        /// <summary>A folder with the two photos, for the camera and gallery of the phone.</summary>
        private static string Photos()
        {
            // CreateTempSubdirectory makes a new, uniquely named folder on each call, so every
            // session gets its own copy of the photos.
            var folder = Directory.CreateTempSubdirectory("lanlera-photos").FullName;
            File.WriteAllBytes(Path.Combine(folder, "red.png"), Pngs[0]);
            File.WriteAllBytes(Path.Combine(folder, "blue.png"), Pngs[1]);
            return folder;
        }

        /// <summary>The text of the label that follows a caption (a figure of a popup).</summary>
        private static string Value(Session session, string caption)
        {
            // The caption's label line must be followed directly by the next numbered item, itself
            // a label, and \r?\n accepts either line ending. For example, "label "Paid days""
            // followed by "[12] label "5 Days"" returns "5 Days".
            var match = Regex.Match(session.Screen, $"label \"{caption}\"\\r?\\n\\[\\d+\\] label \"([^\"]*)\"");
            // On no match, the failure message carries the whole screen.
            Assert.True(match.Success, $"no \"{caption}\" figure on the screen:\n{session.Screen}");
            return match.Groups[1].Value;
        }

        /// <summary>The item number of the n-th item (from 0) whose line holds the text.</summary>
        private static int Nth(Session session, string text, int n) =>
            int.Parse(Regex.Matches(session.Screen, @"\[(\d+)\] ([^\r\n]*)").Where(m => m.Groups[2].Value.Contains(text)).ElementAt(n).Groups[1].Value);

        /// <summary>
        /// Taps Select and answers the source prompt with "Camera" or "Gallery".
        /// </summary>
        private static void AddPhoto(Session session, string source)
        {
            session.Tap("button \"Select\"");
            session.Do("answer " + source);
        }

        /// <summary>Taps View of the n-th attachment and reads the file the phone saved.</summary>
        private static byte[] ViewAttachment(Session session, int n)
        {
            // Nth counts from 0 among the View buttons, so n = 1 is the second attachment. The
            // phone reports the saved path on a "file saved <path>" line; without that line the
            // path is empty and ReadAllBytes throws.
            session.Do($"tap {Nth(session, "button \"View\"", n)}");
            return File.ReadAllBytes(Regex.Match(session.Screen, @"file saved ([^\r\n]*)").Groups[1].Value);
        }

        private static void Calculate(Session session, string error = null)
        {
            session.Tap("button \"Calculate leave\"");
            if (error != null)
            {
                // No closing quote follows the message, so it is matched as a prefix and callers
                // can pass only its fixed start. Answering 1 closes the alert so the form is
                // usable again.
                Assert.Contains($"alert \"Input Error\": \"{error}", session.Screen);
                session.Do("answer 1");
            }
        }

        /// <summary>
        /// Parses the number before the first space with the invariant culture, so "5 Days" gives
        /// 5. A text with no leading number throws FormatException.
        /// </summary>
        private static double Days(string text) => double.Parse(text.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void AnnualLeaveIsCalculatedSentAndListed()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Annual leave request\"");
            // The seed's setup rules ask for a date range and offer the year-end balance and a delegated employee.
            Assert.DoesNotContain("Number of days", session.Screen);
            Assert.Contains("label \"Use full year balance\"", session.Screen);
            session.Set("date", "Date from", "2027-03-21");
            session.Set("date", "Date to", "2027-05-31");
            // This range goes over the balance. Only the message up to "(" is checked, so the
            // balance figure in the parentheses is not pinned.
            Calculate(session, "Requested days exceed the balance (");
            session.Set("date", "Date from", "2027-03-07");
            session.Set("date", "Date to", "2027-03-16");
            Calculate(session);
            // 7 to 16 March 2027: Eid (9 to 11 March), a Friday and a Saturday leave five working days.
            Assert.Contains("== CalculateAnnualLeavePopup", session.Screen);
            Assert.Equal("04/03/2027", Value(session, "Last working day"));
            Assert.Equal("16/03/2027", Value(session, "Leave ends on"));
            Assert.Equal("17/03/2027", Value(session, "Resumption date"));
            Assert.Equal("2 Days", Value(session, "Weekly holidays"));
            Assert.Equal("3 Days", Value(session, "Official holidays"));
            // The range covers 10 calendar days, and 10 − 2 weekly − 3 official = 5 paid days.
            Assert.Equal("5 Days", Value(session, "Paid days"));
            // The remaining balance must equal the start balance less the five paid days, compared
            // to 2 decimal places so rounded day fractions still match.
            Assert.Equal(Days(Value(session, "Balance as of leave start")) - 5, Days(Value(session, "Remaining balance")), 2);
            Assert.Equal("1500", Value(session, "Leave amount"));
            Assert.DoesNotContain("Balance as of leave end", session.Screen);
            session.Tap("button \"Close\"");
            // Picked by display name; the assert below shows it is sent as employee number 1002.
            session.Pick("Delegated employee", "Lina Samir Nasser");
            session.Type("placeholder \"Mobile\"", "0501112233");
            var request = session.Send();
            var model = (AnnualLeave)request.Model;
            // To holds the last day of leave, not the resumption date.
            Assert.Equal((1, 5d, new DateTime(2027, 3, 16), 1002, "0501112233"), (request.Type, request.Days, request.To.Value, model.DelegatedEmployeeNo, model.Mobile));
            session.AssertListed(request, "Annual Leave");
        }

        [Fact]
        public void SickLeaveIsCalculatedSentAndUpdatedFromMyRequests()
        {
            using var session = new Session(Photos());
            session.SignIn();
            session.Tap("button \"Sick leave\"");
            // With no days entered, Calculate is refused before anything else.
            Calculate(session, "Please enter the number of days");
            session.Type("placeholder \"Number of days\"", "4");
            session.Set("date", "Date from", "2027-02-18");
            Calculate(session);
            // Thursday to Sunday: the Friday and Saturday are not consumed.
            Assert.Equal("2 Days", Value(session, "Days consumed"));
            Assert.Equal("17/02/2027", Value(session, "Last working day"));
            Assert.Equal("21/02/2027", Value(session, "Leave ends on"));
            Assert.Equal("22/02/2027", Value(session, "Resumption date"));
            session.Tap("button \"Close\"");
            AddPhoto(session, "Gallery");
            var request = session.Send();
            Assert.Single(((SickLeave)request.Model).Attachments);
            session.AssertListed(request, "Sick Leave");
            // Reopened from My requests, the request is read-only: the days entry stays disabled
            // until Edit request is tapped.
            session.OpenFromMyRequests(request.ApplicationNo, "SickLeaveRequest");
            Assert.Contains("entry \"4\" (disabled)", session.Screen);
            Assert.Contains("label \"SickLeave_", session.Screen);
            session.Tap("button \"Edit request\"");
            // Three days from the same Thursday span Thursday, Friday and Saturday. With the
            // weekend days not consumed, the stored Days becomes 1, as asserted below.
            session.Type("entry \"4\"", "3");
            session.Tap("button \"Update request\"");
            Assert.Contains(Session.Sent, session.Screen);
            session.Do("answer 1");
            Assert.Contains("== EmployeeRequests", session.Screen);
            Assert.Equal(1d, request.Days);
            // A second back must stay on My requests, which shows the edit form was not left
            // underneath it.
            session.Do("back");
            Assert.Contains("== EmployeeRequests", session.Screen);
        }

        [Fact]
        public void OtherLeaveIsCalculatedAndSentWithoutItsDeletedAttachment()
        {
            using var session = new Session(Photos());
            session.SignIn();
            session.Tap("button \"Other leave\"");
            Calculate(session, "Please select the leave type");
            session.Pick("Leave type", "Marriage leave");
            // Find gives the item number of the Entitlement caption; the item right after it must
            // show 5 for Marriage leave.
            Assert.Contains($"[{session.Find("label \"Entitlement\"") + 1}] label \"5\"", session.Screen);
            session.Set("date", "Date from", "2027-02-01");
            session.Set("date", "Date to", "2027-02-10");
            // Ten days exceed the entitlement, and the message quotes it.
            Calculate(session, "Requested days exceed the balance (5 days)");
            session.Set("date", "Date to", "2027-02-07");
            Calculate(session);
            // Seven days less a Friday and a Saturday leave 5 consumed days, exactly the
            // entitlement, so this calculation passes.
            Assert.Equal("5 Days", Value(session, "Days consumed"));
            Assert.Equal("08/02/2027", Value(session, "Resumption date"));
            Assert.Equal("5 Days", Value(session, "Balance as of leave start"));
            session.Tap("button \"Close\"");
            AddPhoto(session, "Camera");
            // Delete marks the attachment instead of removing it: its button turns into Recover,
            // and Send must leave it out.
            session.Tap("button \"Delete\"");
            Assert.Contains("button \"Recover\"", session.Screen);
            Assert.DoesNotContain("button \"Delete\"", session.Screen);
            var request = session.Send();
            var model = (OtherLeave)request.Model;
            // 31 is the id sent for Marriage leave.
            Assert.Equal((31, 5d), (model.LeaveTypeID, request.Days));
            Assert.Empty(model.Attachments);
            session.AssertListed(request, "Other Leave");
        }

        [Fact]
        public void AttachmentsAreViewedDeletedRecoveredAndOnlyTheKeptOnesSent()
        {
            using var session = new Session(Photos());
            session.SignIn();
            session.Tap("button \"Annual leave request\"");
            session.Set("date", "Date from", "2027-02-14");
            session.Set("date", "Date to", "2027-02-15");
            // New attachments are named to the minute: added in one minute, the two share a name.
            while (DateTime.Now.Second > 50) Thread.Sleep(1000);
            AddPhoto(session, "Camera");
            AddPhoto(session, "Gallery");
            // All AnnualLeave_ labels collapse to one distinct name, so the two rows can only be
            // told apart by position.
            Assert.Single(Regex.Matches(session.Screen, "label \"AnnualLeave_[^\"]*\"").Select(m => m.Value).Distinct());
            var first = ViewAttachment(session, 0);
            var second = ViewAttachment(session, 1);
            // Each View returns its own file, and the first must match one of the two PNGs.
            Assert.NotEqual(first, second);
            Assert.Contains(Pngs, png => png.SequenceEqual(first));
            // Lists the Delete and Recover buttons in screen order, one for each attachment.
            string[] Buttons() => Regex.Matches(session.Screen, "button \"(Delete|Recover)\"").Select(m => m.Groups[1].Value).ToArray();
            // Deleting the second attachment turns only its button to Recover. Recovering it
            // restores both buttons to Delete, and then the second is deleted again.
            session.Do($"tap {Nth(session, "button \"Delete\"", 1)}");
            Assert.Equal(new[] { "Delete", "Recover" }, Buttons());
            session.Tap("button \"Recover\"");
            Assert.Equal(new[] { "Delete", "Delete" }, Buttons());
            session.Do($"tap {Nth(session, "button \"Delete\"", 1)}");
            var request = session.Send();
            // Only the kept first attachment is sent, byte for byte.
            Assert.Equal(first, ((AnnualLeave)request.Model).Attachments.Single().AttachmentByte);
            session.AssertListed(request, "Annual Leave");
            session.OpenFromMyRequests(request.ApplicationNo, "AnnualLeaveRequest");
            // Reopened from My requests, the request shows one attachment whose bytes match the
            // one sent.
            Assert.Equal(1, Regex.Matches(session.Screen, "button \"View\"").Count);
            Assert.Equal(first, ViewAttachment(session, 0));
            // My requests forgets the opened request (AppSettings.workflowId), which outlives the session.
            session.Do("back");
            Assert.Contains("== EmployeeRequests", session.Screen);
        }

        [Fact]
        public void AnnualSetupRulesDecideTheFieldsAndTheChecks()
        {
            using var session = new Session();
            // The rule flags are set before SignIn so the form is built from them. Under these
            // rules the form asks for a number of days instead of a date range, offers no year-end
            // balance option, hides payment details, and requires a mobile number and a delegated
            // employee.
            var rule = session.Store.Seed.LeaveRule;
            (rule.NoOfDays, rule.FromTo, rule.AllowUsingYearEndBalanceESS) = (true, false, false);
            (rule.HidePaymentDetailFromESS, rule.RequireMobileInESS, rule.RequireDelegatedEmployee) = (true, true, true);
            session.SignIn();
            session.Tap("button \"Annual leave request\"");
            Assert.DoesNotContain("Date to", session.Screen);
            Assert.DoesNotContain("Use full year balance", session.Screen);
            // A non-numeric days value counts as missing: the alert appears, and the same message
            // stays on the form as a label.
            session.Type("placeholder \"Number of days\"", "five");
            Calculate(session, "Please enter the number of days");
            Assert.Contains("label \"Please enter the number of days\"", session.Screen);
            session.Type("entry \"five\"", "5");
            // The required fields are checked one per Calculate, in this order: days, then
            // delegated employee, then mobile.
            Calculate(session, "Please select the delegated employee");
            session.Pick("Delegated employee", "2");
            Calculate(session, "Please enter your mobile number");
            session.Type("placeholder \"Mobile\"", "0501112233");
            session.Set("date", "Date from", "2027-03-07");
            Calculate(session);
            // Five working days from 7 March 2027 run past Eid (9 to 11 March) and a weekend.
            Assert.Equal("16/03/2027", Value(session, "Leave ends on"));
            Assert.Equal("3 Days", Value(session, "Official holidays"));
            // With HidePaymentDetailFromESS set, the popup has no Leave amount.
            Assert.DoesNotContain("Leave amount", session.Screen);
            // The popup stack outlives the session: the next one must not start under this popup.
            session.Tap("button \"Close\"");
        }

        [Fact]
        public void ACalculationTheServerDoesNotAnswerSaysSo()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Other leave\"");
            session.Pick("Leave type", "Marriage leave");
            // The server is stopped only after the leave type is picked, so the form loads
            // normally and only the calculation call fails.
            session.Server.StopAsync().GetAwaiter().GetResult();
            Calculate(session, "Something went wrong, please try again");
            // A failed calculation must not open the popup.
            Assert.DoesNotContain("Popup", session.Screen);
            session.Do("back");
            // Sick leave is checked the same way, with days entered so the required-field check
            // passes first.
            session.Tap("button \"Sick leave\"");
            session.Type("placeholder \"Number of days\"", "2");
            Calculate(session, "Something went wrong, please try again");
            Assert.DoesNotContain("Popup", session.Screen);
        }
    }
}
