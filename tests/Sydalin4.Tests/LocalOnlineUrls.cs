/*
 * Gives every address the program asks for as one base address plus a fixed path, so changing
 * BaseAddress moves all of them at once.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;

namespace Sydalin4.Tests
{
    /// <summary>
    /// The smallest URL set the program takes, every address on this machine. UrlManager takes
    /// one set per process, so all tests share this one and move its base address.
    /// </summary>
    public class LocalOnlineUrls : IOnlineUrlsMinimal
    {
        /// <summary>
        /// Guards the check and the Init call, so two tests starting in parallel cannot both
        /// register a URL set.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Tests that need replies set this to a running LocalServer's address; each property reads
        /// it on every access, so the change reaches the instance already registered.
        /// </summary>
        public static string BaseAddress { get; set; } = "http://127.0.0.1:9/";

        public static void EnsureInitialized()
        {
            lock (SyncRoot)
            {
                if (UrlManager.Instance == null)
                {
                    UrlManager.Init(new LocalOnlineUrls());
                }
            }
        }

        public string BuyFromPlugin => BaseAddress + "buy";
        public string LoadImageAuroraInSydalin => BaseAddress + "aurora";
        public string LoadImageSydalinInAurora => BaseAddress + "sydalin";
        public string LoadImagePhotolemurInSydalin => BaseAddress + "photolemur";
        /// <summary>
        /// The site address is the bare base, with no path added.
        /// </summary>
        public string EvderiaCom => BaseAddress;
        public string StatisticEvents => BaseAddress + "app/events";
        public string StatisticOnActivation => BaseAddress + "app/trial/activate";
        public string StatisticOnFirstTrial => BaseAddress + "app/trial/start";
        public string StatisticOnHardware => BaseAddress + "app/hardware";
        public string RegistrationURL => BaseAddress + "registration";
        public string CheckURL => BaseAddress + "check_mac_via_application";
        public string TrialURL => BaseAddress + "trial_mac";
        public string MenuHelpReferEarn => BaseAddress + "refer";
        public string MenuHelpContactEvderia => BaseAddress + "contact";
        public string SupportUrl => BaseAddress + "support";
    }
}
