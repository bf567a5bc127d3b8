namespace Common.Web.Models
{
    /// <summary>
    /// The licence data as the first versions stored it (UserSettings.xml and User.dat).
    /// </summary>
    public class UserSettings
    {
        public string Email { get; set; }

        public string ActivationCode { get; set; }

        public string Hash { get; set; }

        public bool IsExtended { get; set; }
    }
}
