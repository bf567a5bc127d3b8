/*
 * Read-only URL strings are split across four interfaces in a chain. IOnlineUrlsBase holds the
 * shared links, IOnlineUrlsMinimal adds BuyFromPlugin, IOnlineUrls adds the menu, store and update
 * links, and IOnlineUrlsCanUpgradeFromExpress adds one more. An implementer of an interface lower
 * in the chain must supply every property of the interfaces it extends, so a class implementing
 * IOnlineUrlsCanUpgradeFromExpress supplies all of them.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IOnlineUrls : IOnlineUrlsMinimal
    {
        //general
        string Buy { get; }
        string GetLutFiles { get; }
        string GetMorePresets { get; }
        string GetNewSkyImages { get; }

        string LoadImageMorePresets { get; }
        string LoadImageTutorial { get; }
        string LoadImageUserGuide { get; }

        string MenuAccountContactEvderia { get; }
        string MenuAccountExclusiveVideos { get; }
        string MenuAccountLogIn { get; }
        string MenuAccountMySoftware { get; }
        string MenuAccountPhotoContests { get; }
        string MenuAccountQuickAccess { get; }
        string MenuAccountUserDevices { get; }

        string MenuHelpEvderiaBlog { get; }
        string MenuHelpUserGuide { get; }
        string MenuHelpVideoTutorials { get; }

        string OnActivated { get; }
        string OnFirstTrial { get; }
        string Purchase { get; }

        string UpdateInstaller { get; }
        string UpdateServer { get; }

        string Upgrade { get; }
    }

    /// <summary>
    /// The root of the chain: code that needs only these links can depend on this interface instead
    /// of the fuller ones.
    /// </summary>
    public interface IOnlineUrlsBase
    {
        string LoadImageAuroraInSydalin { get; }
        string LoadImageSydalinInAurora { get; }
        string LoadImagePhotolemurInSydalin { get; }

        string EvderiaCom { get; }
        string StatisticEvents { get; }
        string StatisticOnActivation { get; }
        string StatisticOnFirstTrial { get; }
        string StatisticOnHardware { get; }
        string RegistrationURL { get; }
        string CheckURL { get; }
        string TrialURL { get; }
        string MenuHelpReferEarn { get; }
        string MenuHelpContactEvderia { get; }
        string SupportUrl { get; }
    }

    public interface IOnlineUrlsCanUpgradeFromExpress : IOnlineUrls
    {
        string UpgradeFromExpress { get; }
    }

    public interface IOnlineUrlsMinimal : IOnlineUrlsBase
    {
        string BuyFromPlugin { get; }
    }
}
