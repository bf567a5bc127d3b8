using DotNetOpenAuth.OAuth.ChannelElements;

namespace Common.TabMenu.Models
{
    /// <summary>
    /// The program's SmugMug key and secret for the OAuth sign-in, kept for the time of one
    /// sign-in only.
    /// </summary>
    public class InMemoryTokenManager : IConsumerTokenManager
    {
        public InMemoryTokenManager(string consumerKey, string consumerSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        public string ConsumerKey { get; }

        public string ConsumerSecret { get; }
    }
}
