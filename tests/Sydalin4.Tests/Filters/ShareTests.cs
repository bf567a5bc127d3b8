using System.Collections.Generic;
using Common.TabMenu.Models;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class ShareTests
    {
        /// <summary>
        /// Twitter and Facebook cannot be reached here (their stand-ins refuse every sign-in): the
        /// Twitter share gets no sign-in page and tells the user why; a kept Facebook token gives
        /// no user, so the share window asks to sign in again.
        /// </summary>
        [Fact]
        public void ARefusedSignInIsReported()
        {
            TestEnvironment.EnsureInitialized();
            var errors = new List<string>();
            var twitter = new TwitterShareModel { ShowErrorMessage = errors.Add };

            Assert.Null(twitter.GetLoginUrl());
            Assert.Equal(new[] { "Twitter cannot be reached." }, errors);

            var facebook = new FacebookShareModel();
            var result = facebook.ParseOAuthResult(new System.Uri(FacebookShareModel.RedirectURL + "#access_token=kept"));
            Assert.True(result.IsSuccess);
            Assert.Null(facebook.GetUserName(result.AccessToken));
        }
    }
}
