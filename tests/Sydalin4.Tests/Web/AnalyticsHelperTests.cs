/*
 * Posts analytics events to a local HTTP server whose address replaces the online base address,
 * then inspects what that server received. The helper is resolved from the shared Unity container
 * after the test environment is set up. Its boolean result follows the JSON result field: OK
 * counts as sent, InvalidData as not sent.
 */
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Special;
using Common.Web.Interfaces;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Web
{
    public class AnalyticsHelperTests
    {
        [Fact]
        public void AnEventIsPostedToTheStatisticsServerWithItsFields()
        {
            TestEnvironment.EnsureInitialized();
            using (var server = new LocalServer("{\"result\":\"OK\"}"))
            {
                LocalOnlineUrls.BaseAddress = server.Address;
                var analytics = IOContainer.Instance.Resolve<IAnalyticsHelper>();

                // The body is form-encoded, so the space in the action name appears as %20.
                var accepted = analytics.SendAnalyticsAsync(AnalyticsEventsEnum.FilterAdjusted, true, "Exposure").Result;

                Assert.True(accepted);
                var request = server.Requests.Single();
                Assert.Equal("/app/events", request.Path);
                Assert.Contains("Action=Filter%20Adjusted", request.Body);
                Assert.Contains("Label=Exposure", request.Body);
                Assert.Contains("Bundle_id=123", request.Body);
            }
        }

        [Fact]
        public void AnEventTheServerRefusesIsReportedAsNotSent()
        {
            TestEnvironment.EnsureInitialized();
            using (var server = new LocalServer("{\"result\":\"InvalidData\"}"))
            {
                LocalOnlineUrls.BaseAddress = server.Address;

                var accepted = IOContainer.Instance.Resolve<IAnalyticsHelper>()
                    .SendAnalyticsAsync(AnalyticsEventsEnum.FirstTrial, true).Result;

                Assert.False(accepted);
                // Each event kind has its own path, and a first trial goes to the trial start
                // path.
                Assert.Equal("/app/trial/start", server.Requests.Single().Path);
            }
        }
    }
}
