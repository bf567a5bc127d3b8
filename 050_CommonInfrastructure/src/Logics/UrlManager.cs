/*
 * Holds the process-wide set of online addresses and launches them. Init builds the single
 * instance around a URL provider, and Instance then returns it; before Init, Instance is null.
 * Each getter returns one property of that provider. Some getters read the minimal interface
 * directly, and others first cast the provider to a wider interface. OpenUrl starts a URL through
 * the shell and, if that throws, retries with a browser executable at a fixed path.
 */
using System;
using System.Diagnostics;
using System.IO;

using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Logics
{
    public class UrlManager
    {
        #region Static members

        /// <summary>
        /// Only Init sets this, and nothing clears it, so the instance lives for the rest of the
        /// process.
        /// </summary>
        private static UrlManager _instance;

        #endregion

        #region Private members

        private readonly IOnlineUrlsMinimal _onlineUrls;

        /// <summary>
        /// These are expression-bodied, so the fixed browser path and its arguments are rebuilt on
        /// each read. Only the OpenUrl fallback uses them.
        /// </summary>
        private string _iexplorerPath => "C:\\Program Files\\Internet Explorer\\IEXPLORE.EXE";
        private string _iexplorerArgs => "-nohome -new";

        #endregion

        #region Constructors

        /// <param name="onlineUrls">Instance of online paths</param>
        private UrlManager(IOnlineUrlsMinimal onlineUrls)
        {
            // Every getter reads this provider, and the field is readonly, so one instance always
            // answers from the same provider.
            _onlineUrls = onlineUrls.OrThrowIfNull(nameof(onlineUrls));
        }

        #endregion

        #region Public members

        public static UrlManager Instance => _instance;

        public static void Init(IOnlineUrlsMinimal onlineUrls)
        {
            // A second Init throws instead of replacing the provider, so code that already read
            // Instance keeps a valid object.
            if (_instance != null)
            {
                throw new InvalidOperationException($"{nameof(UrlManager)} should be initialized only once");
            }
            _instance = new UrlManager(onlineUrls);
        }

        public void OpenUrl(string url)
        {
            // Null or empty input returns at once, without trying either launch path.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            try
            {
                // Given a bare URL as the file name, the shell picks the default handler. A
                // failure of any type sends control to the fallback below, and the original
                // exception is discarded.
                Process.Start(url);
            }
            catch (Exception)
            {
                // When the fallback executable is absent, the call ends with nothing opened and
                // nothing logged.
                if (File.Exists(_iexplorerPath))
                {
                    try
                    {
                        // Quotes inside the URL become %22 so the whole URL stays one quoted
                        // argument. For example, a"b becomes the arguments -nohome -new "a%22b".
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = _iexplorerPath,
                            Arguments = _iexplorerArgs + " \"" + url.Replace("\"", "%22") + "\""
                        });
                    }
                    catch (Exception e)
                    {
                        // Only a failure of the fallback launch is logged, so neither
                        // Process.Start call lets an exception reach the caller of OpenUrl.
                        Log.Warning(e);
                    }
                }
            }
        }

        /// <summary>
        /// Aurora Buy page URL
        /// </summary>
        public string GetUrlBuyAuroraFromPlugin()
        {
            // The three plugin buy getters all return this same BuyFromPlugin value.
            return _onlineUrls.BuyFromPlugin;
        }

        /// <summary>
        /// Sydalin Buy page URL
        /// </summary>
        public string GetUrlBuySydalinFromPlugin()
        {
            return _onlineUrls.BuyFromPlugin;
        }

        /// <summary>
        /// Photolemur Buy page URL
        /// </summary>
        public string GetUrlBuyPhotolemur3FromPlugin()
        {
            return _onlineUrls.BuyFromPlugin;
        }

        /// <summary>
        /// Returns path for load image from Sydalin in Aurora Plugin
        /// </summary>
        public string GetUrlLoadImageSydalin()
        {
            return _onlineUrls.LoadImageSydalinInAurora;
        }

        /// <summary>
        /// Returns path for load image from Aurora in Sydalin Plugin
        /// </summary>
        public string GetUrlLoadImageAurora()
        {
            return _onlineUrls.LoadImageAuroraInSydalin;
        }

        /// <summary>
        /// Returns path for load image from Photolemur in Sydalin Plugin
        /// </summary>
        public string GetUrlLoadImagePhotolemur()
        {
            return _onlineUrls.LoadImagePhotolemurInSydalin;
        }

        public string GetUrlEvderiaCom()
        {
            return _onlineUrls.EvderiaCom;
        }

        public string GetUrlBuy()
        {
            // This cast throws InvalidCastException when the provider given to Init implements
            // only IOnlineUrlsMinimal. Every getter that casts to IOnlineUrls has that same
            // requirement.
            return ((IOnlineUrls)_onlineUrls).Buy;
        }

        public string GetUrlOnFirstTrial()
        {
            return ((IOnlineUrls)_onlineUrls).OnFirstTrial;
        }

        public string GetUrlOnActivated()
        {
            return ((IOnlineUrls)_onlineUrls).OnActivated;
        }

        public string GetUrlPurchase(string clientID)
        {
            // clientID is appended directly, with no separator or encoding. A null clientID leaves
            // only the Purchase value, and Purchase "p/" with clientID "42" gives "p/42".
            return ((IOnlineUrls)_onlineUrls).Purchase + clientID;
        }

        public string GetUrlUpgrade()
        {
            return ((IOnlineUrls)_onlineUrls).Upgrade;
        }

        public string GetUrlUpdateServer()
        {
            return ((IOnlineUrls)_onlineUrls).UpdateServer;
        }

        public string GetFileInstaller()
        {
            return ((IOnlineUrls)_onlineUrls).UpdateInstaller;
        }

        public string GetUrlStatisticEvents()
        {
            // The statistic, registration, check, trial, help-menu and support getters read the
            // minimal interface without a cast, so they work with any provider passed to Init.
            return _onlineUrls.StatisticEvents;
        }

        public string GetUrlStatisticOnHardware()
        {
            return _onlineUrls.StatisticOnHardware;
        }

        public string GetUrlStatisticOnFirstTrial()
        {
            return _onlineUrls.StatisticOnFirstTrial;
        }

        public string GetUrlStatisticOnActivation()
        {
            return _onlineUrls.StatisticOnActivation;
        }

        public string GetUrlGetMorePresets()
        {
            return ((IOnlineUrls)_onlineUrls).GetMorePresets;
        }

        public string GetUrlGetLutFiles()
        {
            return ((IOnlineUrls)_onlineUrls).GetLutFiles;
        }

        public string GetUrlGetNewSkyImages()
        {
            return ((IOnlineUrls)_onlineUrls).GetNewSkyImages;
        }

        public string GetUrlLoadImageTutorial()
        {
            return ((IOnlineUrls)_onlineUrls).LoadImageTutorial;
        }

        public string GetUrlLoadImageUserGuide()
        {
            return ((IOnlineUrls)_onlineUrls).LoadImageUserGuide;
        }

        public string GetUrlLoadImageMorePresets()
        {
            return ((IOnlineUrls)_onlineUrls).LoadImageMorePresets;
        }

        public string GetUrlMenuAccountLogIn()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountLogIn;
        }

        public string GetUrlMenuAccountQuickAccess()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountQuickAccess;
        }

        public string GetUrlMenuAccountUserDevices()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountUserDevices;
        }

        public string GetUrlMenuAccountMySoftware()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountMySoftware;
        }

        public string GetUrlMenuAccountPhotoContests()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountPhotoContests;
        }

        public string GetUrlMenuAccountExclusiveVideos()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountExclusiveVideos;
        }

        public string GetUrlMenuAccountContactEvderia()
        {
            return ((IOnlineUrls)_onlineUrls).MenuAccountContactEvderia;
        }

        public string GetUrlMenuHelpUserGuide()
        {
            return ((IOnlineUrls)_onlineUrls).MenuHelpUserGuide;
        }

        public string GetUrlMenuHelpVideoTutorials()
        {
            return ((IOnlineUrls)_onlineUrls).MenuHelpVideoTutorials;
        }

        public string GetUrlMenuHelpEvderiaBlog()
        {
            return ((IOnlineUrls)_onlineUrls).MenuHelpEvderiaBlog;
        }

        public string GetUrlUpgradeAuroraFromExpress()
        {
            // This getter needs a provider that also implements IOnlineUrlsCanUpgradeFromExpress;
            // otherwise the cast throws InvalidCastException.
            return ((IOnlineUrlsCanUpgradeFromExpress)_onlineUrls).UpgradeFromExpress;
        }

        public string GetRegistrationURL()
        {
            return _onlineUrls.RegistrationURL;
        }

        public string GetCheckURL()
        {
            return _onlineUrls.CheckURL;
        }

        public string GetTrialURL()
        {
            return _onlineUrls.TrialURL;
        }

        public string GetMenuHelpReferEarn()
        {
            return _onlineUrls.MenuHelpReferEarn;
        }

        public string GetMenuHelpContactEvderia()
        {
            return _onlineUrls.MenuHelpContactEvderia;
        }

        public string GetSupportURL()
        {
            return _onlineUrls.SupportUrl;
        }

        #endregion
    }
}
