/*
 * Checks how the settings helper validates activation codes and emails, and that licence data
 * saved through it loads back field for field. The theory rows show the accepted code form: five
 * four-letter groups joined by hyphens. A short last group, underscores, an email with no domain
 * suffix or an empty email are all rejected.
 */
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Models;
using Xunit;

namespace Sydalin4.Tests.Web
{
    public class SettingsHelperTests
    {
        [Theory]
        [InlineData("ABCD-EFGH-IJKL-MNOP-QRST", "user@example.com", true)]
        [InlineData("ABCD-EFGH-IJKL-MNOP-QRS", "user@example.com", false)]
        [InlineData("ABCD_EFGH_IJKL_MNOP_QRST", "user@example.com", false)]
        [InlineData("ABCD-EFGH-IJKL-MNOP-QRST", "user@example", false)]
        [InlineData("ABCD-EFGH-IJKL-MNOP-QRST", "", false)]
        public void ActivationCodesAndEmailsAreCheckedBeforeTheyAreSent(string code, string email, bool valid)
        {
            TestEnvironment.EnsureInitialized();
            var settings = SettingsHelper.Instance;

            Assert.Equal(valid, settings.IsValidActivationCode(code) && settings.IsValidEmail(email));
        }

        [Fact]
        public void TheStoredLicenceReadsBackAsItWasSaved()
        {
            TestEnvironment.EnsureInitialized();
            var saved = new UserData
            {
                ActivationCode = "ABCD-EFGH-IJKL-MNOP-QRST",
                Email = "user@example.com",
                Hash = "0123456789abcdef",
                HardwareInfoGenerator = new HardwareIDGeneratorV2()
            };

            // Saving and loading go through the shared SettingsHelper instance, and the reset and
            // second save at the end leave no licence behind for later tests.
            Assert.True(SettingsHelper.Instance.SaveUserData(saved));
            var loaded = new UserData();
            Assert.True(SettingsHelper.Instance.LoadUserData(loaded));

            Assert.Equal(saved.ActivationCode, loaded.ActivationCode);
            Assert.Equal(saved.Email, loaded.Email);
            Assert.Equal(saved.Hash, loaded.Hash);
            Assert.IsType<HardwareIDGeneratorV2>(loaded.HardwareInfoGenerator);
            // The V2 generator type survives the round trip, yet it is not reported as the latest
            // generation method.
            Assert.False(loaded.IsLatestHwIdGenerationMethod());

            SettingsHelper.Instance.ResetUserData(loaded);
            SettingsHelper.Instance.SaveUserData(loaded);
        }
    }
}
