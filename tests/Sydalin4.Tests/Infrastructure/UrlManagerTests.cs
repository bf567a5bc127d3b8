/*
 * Checks that UrlManager's three help links come straight from the shared local URL set, each
 * being its base address plus a fixed suffix.
 */
using Common.Infrastructure.Logics;
using Xunit;

namespace Sydalin4.Tests.Infrastructure
{
    public class UrlManagerTests
    {
        [Fact]
        public void TheHelpLinksComeFromAUrlSetWithOnlyTheMinimalLinks()
        {
            LocalOnlineUrls.EnsureInitialized();

            Assert.Equal(LocalOnlineUrls.BaseAddress + "refer", UrlManager.Instance.GetMenuHelpReferEarn());
            Assert.Equal(LocalOnlineUrls.BaseAddress + "contact", UrlManager.Instance.GetMenuHelpContactEvderia());
            Assert.Equal(LocalOnlineUrls.BaseAddress + "support", UrlManager.Instance.GetSupportURL());
        }
    }
}
