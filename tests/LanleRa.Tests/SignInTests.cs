using Xunit;

namespace LanleRa.Tests
{
    public class SignInTests
    {
        [Fact]
        public void CompanyLoginOpensEmployeeLogin()
        {
            using var session = new Session();
            Assert.Contains("CompanyLoginPage", session.Screen);
            session.Type("entry", "LA");
            Assert.Contains("button \"Login\" (disabled)", session.Screen);
            session.SignInCompany("NOPE");
            Assert.Contains("Wrong Company Name", session.Screen);
            session.Do("answer 1");
            session.SignInCompany();
            Assert.Contains("EmployeeLoginPage", session.Screen);
        }
    }
}
