using Common.Web.Helpers;
using Common.Web.Models.Abstract;

namespace Common.Web.DataModels
{
    /// <summary>
    /// The stored licence: activation code, e-mail, the hash that binds them to this machine and
    /// the hardware-id method the hash was made with.
    /// </summary>
    public class UserData
    {
        public string ActivationCode { get; set; }

        public string Email { get; set; }

        public string Hash { get; set; }

        public HardwareInfoGenerator HardwareInfoGenerator { get; set; }

        /// <summary>
        /// The hardware-id method of data saved before the generator itself was stored.
        /// </summary>
        public int HwIdGenerationMethod { get; set; }

        /// <summary>
        /// A well-formed code and e-mail; it says nothing about the server's answer.
        /// </summary>
        public bool IsValid()
        {
            return SettingsHelper.Instance.IsValidActivationCode(ActivationCode)
                   && SettingsHelper.Instance.IsValidEmail(Email)
                   && HardwareInfoGenerator != null;
        }

        public bool IsLatestHwIdGenerationMethod()
        {
            return HardwareInfoGenerator?.GetType() == SettingsHelper.Instance.GetLatestHwIdGenerationMethod().GetType();
        }

        public void CopyTo(UserData userData)
        {
            userData.ActivationCode = ActivationCode;
            userData.Email = Email;
            userData.Hash = Hash;
            userData.HardwareInfoGenerator = HardwareInfoGenerator;
            userData.HwIdGenerationMethod = HwIdGenerationMethod;
        }
    }
}
