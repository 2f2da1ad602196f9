/*
 * Drives the read-only inquiry pages (profile, pay slip, leave balance, leave history and time
 * attendance) through a Session, then checks the text screen and the list heights each page sets.
 * Each test signs in, taps a dashboard tile, fills the date pickers with Search and reads the
 * result. Items flattens the screen into one "|"-joined string, so a single Contains can require
 * several items to appear next to each other and in order. ListHeights reads the Xamarin.Forms
 * page tree instead of the screen text. Seed data is changed through Omar before SignIn, or
 * between searches, so the next answer reflects the change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HrServer;
using Xamarin.Forms;
using Xunit;

namespace LanleRa.Tests
{
    public class InquiryTests
    {
        /// <summary>
        /// Returns the seeded employee numbered 1001; Single throws if the seed holds none or more
        /// than one. Tests change the returned object's fields to shape later answers.
        /// </summary>
        private static SeedEmployee Omar(Session session) =>
            session.Store.Seed.Employees.Single(e => e.No == 1001);

        /// <summary>The screen's items in order, without their numbers, joined by "|".</summary>
        private static string Items(Session session) =>
            string.Join("|", Regex.Matches(session.Screen, @"\[\d+\] ([^\r\n]*)").Select(m => m.Groups[1].Value.TrimEnd()));

        /// <summary>Sets the page's date pickers in order and taps Search.</summary>
        private static void Search(Session session, params string[] dates)
        {
            // Picker item numbers are collected in screen order, so dates[0] goes to the first
            // date picker and dates[1] to the second. Passing more dates than there are pickers
            // throws, and passing none taps Search with the pickers left as they were.
            var pickers = Regex.Matches(session.Screen, @"\[(\d+)\] date ").Select(m => m.Groups[1].Value).ToList();
            for (int i = 0; i < dates.Length; i++)
            {
                session.Do($"date {pickers[i]} {dates[i]}");
            }
            session.Tap("button \"Search\"");
        }

        /// <summary>The heights the lists of the shown page were given, in page order.</summary>
        internal static double[] ListHeights(Session session)
        {
            // The casts expect the app's main page to be a FlyoutPage whose Detail is a
            // NavigationPage, and throw InvalidCastException otherwise. CurrentPage is the page on
            // top of that navigation stack.
            var page = ((NavigationPage)((FlyoutPage)session.Phone.App.MainPage).Detail).CurrentPage;
            // HeightRequest is the height the page asked for, not a measured size, so the value
            // does not depend on layout having run.
            return page.Descendants().OfType<ListView>().Select(list => list.HeightRequest).ToArray();
        }

        [Fact]
        public void ProfileShowsTheEmployeeWithoutEmptyRowsInEnglishAndArabic()
        {
            using var session = new Session();
            // Blanking this field before SignIn shows its effect. The English page below still has
            // a Grade row with G5, while the Arabic page has none, so this field feeds only the
            // Arabic row and an empty value hides that row.
            Omar(session).Profile.GradeA = "";
            session.SignIn();
            session.Tap("button \"Profile\"");
            var items = Items(session);
            Assert.Contains("label \"Full name\"|label \"Omar Khalid Haddad\"|label \"Job title\"|label \"Customer Service Officer\"", items);
            Assert.Contains("label \"Grade\"|label \"G5\"", items);
            Assert.Contains("label \"Contract start date\"|label \"01/09/2021\"", items);
            Assert.DoesNotContain("Contract end date", items);
            // Back returns to the dashboard. Tapping item 1 there and then the Arabic Profile tile
            // reopens the page, and the right-to-left marker and Arabic labels below confirm the
            // language changed.
            session.Do("back");
            session.Do("tap 1");
            session.Tap("الملف الشخصي");
            items = Items(session);
            Assert.Contains("right to left", session.Screen);
            Assert.Contains("label \"الاسم الكامل\"|label \"عمر خالد حداد\"|label \"المسمى الوظيفي\"|label \"موظف خدمة عملاء\"", items);
            Assert.DoesNotContain("label \"الدرجة\"", items);
            Assert.DoesNotContain("label \"تاريخ نهاية العقد\"", items);
        }

        [Fact]
        public void PaySlipShowsPostedMonthsAndSaysWhenAMonthIsNotPosted()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Pay slip\"");
            // The pay slip page has one date picker, the month to show.
            Search(session, "2026-11-01");
            var items = Items(session);
            Assert.Contains("label \"Basic salary\"|label \"9000.0\"|label \"Allowances\"|label \"3500.0\"|label \"Days paid in advance\"|label \"29\"|label \"Unpaid leave days\"|label \"1\"", items);
            // The totals trace as 9000 + 3500 + 300 = 12800 in additions, and 12800 − 1366.67 in
            // deductions = 11433.33 net.
            Assert.Contains("label \"Payment currency\"|label \"AED\"|label \"Net salary\"|label \"11433.33\"", items);
            Assert.Contains("label \"Night shift allowance\"|label \"300.0\"|label \"Total additions\"|label \"12800.0\"", items);
            Assert.Contains("label \"Unpaid days\"|label \"416.67\"|label \"Total deductions\"|label \"1366.67\"", items);
            // There is one height per list on the page. The second list is 170 here and 145 for
            // the next posted month, so its height follows each month's figures.
            Assert.Equal(new[] { 195d, 170d }, ListHeights(session));

            // An unposted month replaces the figures with a message. The absence of Net salary
            // shows the previous month's result was cleared, not left underneath.
            Search(session, "2026-12-01");
            Assert.Contains("The salary of this month is not posted yet", session.Screen);
            Assert.DoesNotContain("Net salary", session.Screen);

            Search(session, "2026-10-01");
            items = Items(session);
            // Searching a posted month again must also remove the earlier not-posted message.
            Assert.DoesNotContain("not posted", items);
            // Here 9000 + 3500 + 450 overtime = 12950, and a net of 12000.00 leaves 950 in
            // deductions.
            Assert.Contains("label \"Overtime\"|label \"450.0\"|label \"Total additions\"|label \"12950.0\"", items);
            Assert.Contains("label \"Net salary\"|label \"12000.00\"", items);
            Assert.Equal(new[] { 195d, 145d }, ListHeights(session));
        }

        [Fact]
        public void LeaveBalanceShowsTheBalancesAsOfADate()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Leave balance\"");
            // The one date picker sets the day the balances are taken as of.
            Search(session, "2026-08-31");
            var items = Items(session);
            Assert.Contains("label \"Deserved balance\"|label \"29.97\"|label \"Actual balance\"|label \"9.97\"", items);
            Assert.Contains("label \"Sick Leave\"|label \"Entitlement\"|label \"15\"|label \"Days consumed\"|label \"3\"|label \"Remaining balance\"|label \"12\"", items);
            Assert.Contains("label \"Bereavement leave\"|label \"Entitlement\"|label \"3\"|label \"Days consumed\"|label \"3\"|label \"Remaining balance\"|label \"0\"", items);
            // The screen shows the list's row count as a "list (5 rows)" item; the single list is
            // 635 high.
            Assert.Contains("list (5 rows)", items);
            Assert.Equal(new[] { 635d }, ListHeights(session));
        }

        [Fact]
        public void LeaveHistoryListsTheLeavesOfARangeOrSaysThereAreNone()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("button \"Leave history\"");
            // The two pickers are the range start and then the range end.
            Search(session, "2026-04-01", "2026-08-31");
            var items = Items(session);
            Assert.Contains("list (3 rows)", items);
            Assert.Contains("label \"Other Leave\"|label \"Leave type\"|label \"Bereavement leave\"|label \"Date from\"|label \"20/07/2026\"|label \"Date to\"|label \"22/07/2026\"|label \"Resumption date\"|label \"23/07/2026\"|label \"Number of days\"|label \"3.0\"", items);
            Assert.DoesNotContain("No information found", items);
            Assert.Equal(new[] { 405d }, ListHeights(session));

            // A range with no leaves must show the message and no list at all, rather than an
            // empty one.
            Search(session, "2026-09-01", "2026-11-30");
            Assert.Contains("No information found", session.Screen);
            Assert.DoesNotContain("list (", session.Screen);
        }

        [Fact]
        public void AttendanceShowsEachPeriodWithItsSummaryAndTheSecondOnlyForTwoShifts()
        {
            using var session = new Session();
            // Replaces one day's punches in the seed before SignIn, so the searched range reads
            // the changed list.
            Omar(session).Punches["2026-12-08"] = new List<string> { "07:55", "13:04" };
            session.SignIn();
            session.Tap("button \"Time attendance\"");
            Search(session, "2026-12-07", "2026-12-09");
            var items = Items(session);
            // A caption with no value sits directly before the next caption, as Late does here.
            // Each day's row ends with a disabled Absent check box.
            Assert.Contains("label \"First period\"|row|label \"Date\"|label \"07/12/2026\"|label \"Time in\"|label \"09:28\"|label \"Time out\"|label \"13:04\"|label \"Late\"|label \"Permission\"|label \"01:30\"|label \"Absent\"|check [ ] (disabled)", items);
            Assert.Contains("label \"Summary\"|label \"Days absent\"|label \"0\"|label \"Total late time\"|label \"00:00\"|label \"Total permissions\"|label \"01:30\"|list (3 rows)|label \"Second period\"", items);
            Assert.Contains("label \"08/12/2026\"|label \"Time in\"|label \"Time out\"|label \"Late\"|label \"Permission\"|label \"Absent\"|check [x] (disabled)", items);
            Assert.Contains("label \"09/12/2026\"|label \"Time in\"|label \"16:01\"|label \"Time out\"|label \"Late\"|label \"00:01\"|label \"Permission\"|label \"Absent\"|check [ ] (disabled)", items);
            // EndsWith pins the second period's summary as the last items on the screen: one
            // absent day and one minute late.
            Assert.EndsWith("label \"Summary\"|label \"Days absent\"|label \"1\"|label \"Total late time\"|label \"00:01\"|label \"Total permissions\"|label \"00:00\"", items);
            Assert.Equal(new[] { 617d, 617d }, ListHeights(session));

            // With a single shift, the repeated search (no dates passed, so the pickers keep their
            // range) must drop the second period.
            Omar(session).Shifts = new List<string[]> { new[] { "08:00", "17:00" } };
            Search(session);
            Assert.Contains("label \"First period\"", session.Screen);
            Assert.DoesNotContain("Second period", session.Screen);
        }

        [Fact]
        public void AttendanceAndLeaveBalanceTellAFailedServerCall()
        {
            using var session = new Session();
            session.SignIn();
            // Blocks until the HR server has stopped, so the searches below get no answer.
            session.Server.StopAsync().GetAwaiter().GetResult();
            // Both pages run the same checks in turn; the back at the end returns to the dashboard
            // so the next tile can be tapped.
            foreach (var tile in new[] { "button \"Time attendance\"", "button \"Leave balance\"" })
            {
                session.Tap(tile);
                Search(session);
                Assert.Contains("Something went wrong", session.Screen);
                // The failure must come from the page's own message, not the "app error" text.
                Assert.DoesNotContain("app error", session.Screen);
                session.Do("answer 1");
                // Once the alert is answered, the busy marker must be gone and no result section
                // (attendance summary or balance) may be shown.
                Assert.DoesNotContain("(busy)", session.Screen);
                Assert.DoesNotContain("Summary", session.Screen);
                Assert.DoesNotContain("Deserved balance", session.Screen);
                session.Do("back");
            }
        }
    }
}
