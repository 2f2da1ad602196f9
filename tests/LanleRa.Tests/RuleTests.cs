using System.Collections.Generic;
using Xunit;

namespace LanleRa.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PasswordRoundTrip()
        {
            var encrypted = AppSettings.Encrypt("omar123");
            Assert.NotEqual("omar123", encrypted);
            Assert.Equal("omar123", AppSettings.Decrypt(encrypted));
            Assert.Equal("", AppSettings.Encrypt(""));
            Assert.Equal("", AppSettings.Decrypt("not base64!"));
        }

        [Fact]
        public void WorkflowStepNamesKeepFirstAndLastWord()
        {
            // The layout direction comes from the platform's services, which a running app brings.
            using var session = new Session();
            var steps = new List<WorkflowStep>
            {
                new WorkflowStep { FullNameE = "Ali Hassan Saleh", FullNameA = "علي حسن صالح", StatusE = "Pending", StatusA = "قيد الانتظار" },
                new WorkflowStep { FullNameE = "Omar", FullNameA = "عمر", StatusE = "Approved", StatusA = "موافق" },
            };
            WorkflowStep.initLanguage(steps);
            Assert.Equal("Ali Saleh", steps[0].EmployeeName);
            Assert.Equal("Pending", steps[0].Status);
            Assert.Equal("Omar Omar", steps[1].EmployeeName);
        }
    }
}
