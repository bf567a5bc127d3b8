/*
 * Runs the licence checks against a local server that answers NotAuthentic, with navigation locked
 * by licence first. The startup check, an activation attempt and continuing the trial must leave
 * the program on trial with NotAuthentic recorded. Asking for the gallery must not change the
 * current module while the lock holds.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Licensing.Models;
using Common.Web.Enums;
using Xunit;

namespace Sydalin4.Tests.Web
{
    public class LicenseCheckerTests
    {
        [Fact]
        public void ARefusingLicenceServerLeavesTheProgramOnTrialWithNavigationLocked()
        {
            TestEnvironment.EnsureInitialized();
            using (var server = new LocalServer("{\"result\":\"NotAuthentic\"}"))
            {
                LocalOnlineUrls.BaseAddress = server.Address;
                NavigationManager.Instance.LockByLicense();

                // Both CheckAsync overloads are waited on through Result, so they finish before
                // the trial is continued.
                var licensed = LicenseChecker.Instance.CheckAsync(() => { }).Result;
                var activation = LicenseChecker.Instance.CheckAsync("ABCD-EFGH-IJKL-MNOP-QRST", "user@example.com").Result;
                LicenseChecker.Instance.OnContinueTrial();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);

                Assert.False(licensed);
                Assert.True(LicenseChecker.Instance.IsTrial);
                Assert.Equal(SerialValidationResultEnum.NotAuthentic, LicenseChecker.Instance.CheckTrialResult);
                Assert.Equal(SerialValidationResultEnum.NotAuthentic, activation.Result);
                Assert.NotEqual(NavigationToViewEnum.Gallery, NavigationManager.Instance.GetCurrentModule());
            }
        }
    }
}
