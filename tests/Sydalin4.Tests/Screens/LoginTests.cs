/*
 * Walks the activation check through two refusals against a local licence server set to answer
 * "NotAuthentic". A malformed code fails before any request is sent. A well-formed code is sent
 * and refused. Each refusal adds one notification and leaves the program on trial.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Licensing.Models;
using Common.Login.Models;
using Common.MVVM.DataModels;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class LoginTests
    {
        [Fact]
        public async Task ActivationIsRefusedForAMalformedCodeBeforeTheServerAndThenByTheLicenceServer()
        {
            TestEnvironment.EnsureInitialized();
            using (var server = new LocalServer("{\"result\":\"NotAuthentic\"}"))
            {
                // Online addresses now point at the local server, so the second activation's
                // request is recorded in server.Requests.
                LocalOnlineUrls.BaseAddress = server.Address;
                var notifications = new List<MessageBoxInfo>();
                bool passed = false;
                var model = new LoginModel(() => passed = true) { NotificationRequired = notifications.Add };

                // A code not of the form XXXX-XXXX-XXXX-XXXX-XXXX never reaches the server.
                Assert.False(await model.ActivateAsync("user@example.com", "ABCD-EFGH"));
                Assert.Empty(server.Requests);
                Assert.StartsWith("Incorrect Activation Code.", Assert.Single(notifications).Text);

                // A well-formed code the licence server refuses leaves the program on trial.
                Assert.False(await model.ActivateAsync("user@example.com", "ABCD-EFGH-IJKL-MNOP-QRST"));
                Assert.NotEmpty(server.Requests);
                Assert.Equal(2, notifications.Count);
                Assert.StartsWith("Incorrect Activation Code.", notifications[1].Text);
                // The success callback given to the model never ran.
                Assert.False(passed);
                Assert.True(LicenseChecker.Instance.IsTrial);
            }
        }
    }
}
