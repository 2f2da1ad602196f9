/*
 * Drives sign-in through a Session: company login, employee login, the stored login that a second
 * start follows, and the dashboard and main menu. Several tests stop and restart the phone on the
 * same data folder to check what the app kept. They read it through StoredProperties, or change
 * the server's seed between starts to see the app fall back to a login page.
 */
using System.IO;
using System.Linq;
using HrServer;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using Xunit;

namespace LanleRa.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Reads, as JSON, the one file in the data folder whose name does not start with a dot;
        /// Single throws if there are none or several.
        /// </summary>
        private static JObject StoredProperties(Session session) =>
            JObject.Parse(File.ReadAllText(Directory.GetFiles(session.DataFolder).Single(f => !Path.GetFileName(f).StartsWith("."))));

        [Fact]
        public void CompanyLoginOpensEmployeeLogin()
        {
            using var session = new Session();
            Assert.Contains("CompanyLoginPage", session.Screen);
            // The push subscription to the "general" topic is already there on the company login
            // page, before any sign-in.
            Assert.Contains("general", CrossFirebasePushNotification.Current.SubscribedTopics);
            // A two-letter company code leaves Login disabled.
            session.Type("entry", "LA");
            Assert.Contains("button \"Login\" (disabled)", session.Screen);
            session.SignInCompany("NOPE");
            Assert.Contains("Wrong Company Name", session.Screen);
            // "answer 1" closes the alert with its first button so the page takes input again.
            session.Do("answer 1");
            session.SignInCompany();
            Assert.Contains("EmployeeLoginPage", session.Screen);
        }

        [Fact]
        public void EmployeeLoginRefusesWrongPasswordAndStoresTheEncryptedOne()
        {
            using var session = new Session();
            session.SignInCompany();
            session.Type("placeholder \"User name\"", "1001");
            // With only the user name typed, Login stays disabled.
            Assert.Contains("button \"Login\" (disabled)", session.Screen);
            session.Type("(password)", "wrong");
            session.Tap("button \"Login\"");
            Assert.Contains("Wrong user name or password", session.Screen);
            session.Do("answer 1");
            session.Type("(password)", "omar123");
            session.Tap("button \"Login\"");
            Assert.Contains("DashboardPage", session.Screen);
            // The properties are read with the phone stopped, as a second start would find them:
            // the stored Password is the encrypted text, not the plain one.
            session.StopPhone();
            var stored = StoredProperties(session);
            Assert.Equal(AppSettings.Encrypt("omar123"), (string)stored["Password"]);
            Assert.Equal("omar123", AppSettings.Decrypt((string)stored["Password"]));
            // Starts the phone again so that Dispose finds a running phone to stop.
            session.StartPhone();
        }

        [Fact]
        public void ChangeCompanyReturnsToTheCompanyLogin()
        {
            using var session = new Session();
            session.SignInCompany();
            session.Tap("Change company");
            Assert.Contains("CompanyLoginPage", session.Screen);
            session.StopPhone();
            // Change company leaves CompanyIdentification empty, so the restart opens the company
            // login.
            Assert.Equal("", (string)StoredProperties(session)["CompanyIdentification"]);
            Assert.Contains("CompanyLoginPage", session.StartPhone());
        }

        [Fact]
        public void SecondStartFollowsTheStoredLogin()
        {
            using var session = new Session();
            var store = session.Store;
            session.SignIn();
            session.StopPhone();
            // After a sign-in, a second start goes straight to the dashboard.
            Assert.Contains("DashboardPage", session.StartPhone());
            session.Tap("Log out");
            Assert.Contains("EmployeeLoginPage", session.Screen);
            // TokenDeletes on server session 501 counts log-outs: one after Log out, two after Log
            // out of company.
            Assert.Equal(1, store.Sessions[501].TokenDeletes);
            session.StopPhone();
            Assert.Contains("EmployeeLoginPage", session.StartPhone());
            session.Type("placeholder \"User name\"", "1001");
            session.Type("(password)", "omar123");
            // Tapping the check box flips its state; after that sign-in, the next start stops at
            // the employee login, unlike the first sign-in made without tapping it.
            session.Tap("check ");
            Assert.Contains("DashboardPage", session.Tap("button \"Login\""));
            session.StopPhone();
            Assert.Contains("EmployeeLoginPage", session.StartPhone());
            session.Type("placeholder \"User name\"", "1001");
            session.Type("(password)", "omar123");
            session.Tap("button \"Login\"");
            session.Tap("Log out of company");
            Assert.Contains("CompanyLoginPage", session.Screen);
            Assert.Equal(2, store.Sessions[501].TokenDeletes);
            session.StopPhone();
            Assert.Contains("CompanyLoginPage", session.StartPhone());
        }

        [Fact]
        public void StoredLoginOrCompanyThatTheServerRefusesOpensTheirLogin()
        {
            using var session = new Session();
            var store = session.Store;
            session.SignIn();
            session.StopPhone();
            // The stored login is checked with the server at start: a changed password sends it to
            // the employee login, a changed company code to the company login.
            store.Seed.Employees.Single(e => e.No == 1001).Password = "changed";
            Assert.Contains("EmployeeLoginPage", session.StartPhone());
            session.StopPhone();
            store.Seed.Companies.Single().CompanyIdentification = "OTHER";
            Assert.Contains("CompanyLoginPage", session.StartPhone());
        }

        [Fact]
        public void DashboardShowsTheSiteMapTilesAndSwitchesLanguage()
        {
            using var session = new Session();
            var store = session.Store;
            // With site map entry 164 set to false in the seed, the dashboard must not show the
            // Attendance request tile.
            store.Seed.SiteMap[164] = false;
            session.SignIn();
            Assert.Contains("button \"Annual leave request\"", session.Screen);
            Assert.Contains("button \"Leave history\"", session.Screen);
            Assert.DoesNotContain("Attendance request", session.Screen);
            // Item 1 switches the language: the first tap gives Arabic tiles, a right-to-left
            // layout and IsEnglishLanguage false on the server, and the second tap switches back.
            session.Do("tap 1");
            Assert.Contains("طلب إجازة سنوية", session.Screen);
            Assert.Contains("right to left", session.Screen);
            Assert.False(store.Sessions[501].IsEnglishLanguage);
            session.Do("tap 1");
            Assert.Contains("Annual leave request", session.Screen);
            Assert.True(store.Sessions[501].IsEnglishLanguage);
            session.Tap("Leave balance");
            Assert.Contains("EmployeeLeaveBalance", session.Screen);
        }

        [Fact]
        public void MainMenuOpensItsPages()
        {
            using var session = new Session();
            session.SignIn();
            // Each item is opened from a fresh "menu" command, ending back on Home.
            foreach (var (item, page) in new[] { ("My requests", "EmployeeRequests"), ("Incoming requests", "EmployeeIncomingRequests"), ("About us", "AboutUsPage"), ("Home", "DashboardPage") })
            {
                session.Do("menu");
                session.Tap(item);
                Assert.Contains($"== {page}", session.Screen);
            }
        }
    }
}
