namespace LanleRa
{
    /// <summary>
    /// The sign-in data sent to the company server.
    /// </summary>
    public class User
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public bool ReCheck { get; set; }

        public string DeviceToken { get; set; }

        public bool IsEnglishLanguage { get; set; }
    }
}
