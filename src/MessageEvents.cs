/*
 * Shared string values, each spelling its field name. The first eight are mutable static fields
 * that any code could reassign at run time. The last four are const, so their values are copied
 * into callers when they compile.
 */
namespace LanleRa
{
    public static class MessageEvents
    {
        public static string Employee_Login_Page = "Employee_Login_Page";
        public static string Company_Login_Page = "Company_Login_Page";
        public static string Main_Page = "Main_Page";
        public static string Employee_Profile = "Employee_profile";

        public static string Employee_No = "Employee_No";
        public static string UserID = "UserID";
        public static string isLogin = "isLogin";
        public static string RememberMe = "RememberMe";
        public const string CompanyIdentificationKey = "CompanyIdentification";
        public const string CompanyApiKey = "CompanyApi";
        public const string ShowAdvertisment = "ShowAdvertisment";
        public const string Password = "Password";
    }
}
