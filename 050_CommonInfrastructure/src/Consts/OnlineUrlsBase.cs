/*
 * Holds the links shared by the link classes derived from it: statistics endpoints, site and
 * support pages, cross-application load-image links, registration, check and trial endpoints, and
 * two help-menu links. All values are fixed strings. SupportUrl is the only derived one, formed by
 * appending support to the site-root property. The registration, check, trial and help entries are
 * virtual so a derived class can repoint them; the others cannot be overridden.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// The min set of online urls
    /// </summary>
    public class OnlineUrlsBase : IOnlineUrlsBase
    {
        /// <inheritdoc/>
        public string StatisticEvents => "https://stats-api.vendor.example/app/events";

        /// <inheritdoc/>
        public string StatisticOnHardware => "https://stats-api.vendor.example/app/hardware";

        /// <inheritdoc/>
        public string StatisticOnFirstTrial => "https://stats-api.vendor.example/app/trial/start";

        /// <inheritdoc/>
        public string StatisticOnActivation => "https://stats-api.vendor.example/app/trial/activate";

         /// <inheritdoc/>
        public string EvderiaCom => "https://vendor.example/";

        /// <inheritdoc/>
        public string SupportUrl => $"{EvderiaCom}support";

        /// <inheritdoc/>
        public string LoadImageSydalinInAurora => "http://fx.vendor.example/BJ?c_url=3";

        /// <inheritdoc/>
        public string LoadImageAuroraInSydalin => "http://fx.vendor.example/Da?c_url=3";

        /// <inheritdoc/>
        public string LoadImagePhotolemurInSydalin => "http://fx.vendor.example/Cr?c_url=3";

        /// <inheritdoc/>
        public virtual string RegistrationURL => $"https://auth.vendor.example/registration";

        /// <inheritdoc/>
        public virtual string CheckURL => $"https://auth.vendor.example/check_mac_via_application";

        /// <inheritdoc/>
        public virtual string TrialURL => $"https://auth.vendor.example/trial_mac";

        /// <inheritdoc/>
        public virtual string MenuHelpReferEarn  => "http://fx.vendor.example/Di?c_url=5";

        /// <summary>
        /// Virtual like the registration, check, trial and refer entries, so a derived link class
        /// may return its own address here; none of the derived classes that follow does so.
        /// </summary>
        public virtual string MenuHelpContactEvderia => "http://fx.vendor.example/Dk?c_url=5";
    }
}
