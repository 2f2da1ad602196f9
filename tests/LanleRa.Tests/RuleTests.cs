/*
 * Checks two app rules without driving any screen: that AppSettings encryption round-trips a
 * password, and that workflow steps and requests take the name and status of the current culture.
 * The second test opens a Session only for the platform services. It switches the culture to
 * Arabic on the main thread and reapplies the language.
 */
using System.Collections.Generic;
using Xunit;

namespace LanleRa.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PasswordRoundTrip()
        {
            // Encrypt must change the text and Decrypt must restore it; empty text stays empty,
            // and text that is not Base64 decrypts to empty without throwing.
            var encrypted = AppSettings.Encrypt("omar123");
            Assert.NotEqual("omar123", encrypted);
            Assert.Equal("omar123", AppSettings.Decrypt(encrypted));
            Assert.Equal("", AppSettings.Encrypt(""));
            Assert.Equal("", AppSettings.Decrypt("not base64!"));
        }

        [Fact]
        public void EmployeeNamesKeepFirstAndLastWord()
        {
            // The layout direction comes from the platform's services, which a running app brings.
            using var session = new Session();
            var steps = new List<WorkflowStep>
            {
                new WorkflowStep { FullNameE = "Ali Hassan Saleh", FullNameA = "علي حسن صالح", StatusE = "Pending", StatusA = "قيد الانتظار" },
                new WorkflowStep { FullNameE = "Omar", FullNameA = "عمر", StatusE = "Approved", StatusA = "موافق" },
            };
            // Only the first and last word of a full name are kept, so "Ali Hassan Saleh" becomes
            // "Ali Saleh", while the single word "Omar" stays as it is.
            WorkflowStep.initLanguage(steps);
            Assert.Equal("Ali Saleh", steps[0].EmployeeName);
            Assert.Equal("Pending", steps[0].Status);
            Assert.Equal("Omar", steps[1].EmployeeName);
            // SetCulture is only queued on the main thread; RunUntilIdle makes it run before the
            // second initLanguage reads the Arabic fields.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Settings.SetCulture("ar"));
            session.Phone.RunUntilIdle();
            WorkflowStep.initLanguage(steps);
            var requests = Requests.initLanguage(new List<Requests> { new Requests { RequestedEmployeeA = "عمر" } });
            Assert.Equal(("علي صالح", "عمر", "عمر"), (steps[0].EmployeeName, steps[1].EmployeeName, requests[0].EmployeeName));
        }
    }
}
