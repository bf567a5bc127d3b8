/*
 * Builds the Unity container for the installer in three steps whose order matters. Settings and
 * product data are registered first, because the URL step and the view step both resolve those
 * registered settings. The IsChinese flag drives every regional choice: the bundle id, the URL
 * pack and the thread culture. All views and view models are created up front as single instances,
 * and every view model shares one InstallerModel.
 */
namespace Sydalin4_Setup.Models
{
    using Installer.DataModels;
    using Installer.Enums;
    using Installer.Interfaces.Views;
    using Installer.Models;
    using Installer.ViewModels;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using Unity;
    using Views;

    internal static class IoCModel
    {
        internal static IUnityContainer GetIoCContainer()
        {
            IUnityContainer container = new UnityContainer();

            // Must run first: RegisterUrls and RegisterViews read their flags from the settings
            // instance registered here.
            RegisterInstallerData(container);
            RegisterUrls(container);
            RegisterViews(container);

            return container;
        }

        private static void RegisterInstallerData(IUnityContainer container)
        {
            // Later steps read this same instance. Flipping IsChinese therefore switches the
            // bundle id, the URL pack and the culture together.
            var settingsModel = new InstallerSettingsDataModel
            {
                IsEmail = true,
                IsPlugin = true,
                IsChinese = false,
                IsBetaTest = false
            };
            // RegisterInstance keeps this object, so later Resolve calls return it rather than a
            // fresh one.
            container.RegisterInstance(settingsModel);

            // BundleId is derived from IsChinese: false, as set above, gives WIN_LUM, and true
            // gives CHINA.
            var customData = new InstallerCustomDataModel
            {
                ApplicationName = "Sydalin 4",
                ManufacturerName = "Evderia",
                BundleId = settingsModel.IsChinese ? BundleIdEnum.CHINA : BundleIdEnum.WIN_LUM,
                Extensions = new[] { ".lmnr", ".mplumpack" }
            };

            container.RegisterInstance(customData);
        }

        private static void RegisterUrls(IUnityContainer container)
        {
            // Resolves the instance registered in RegisterInstallerData, so the flag seen here
            // matches the bundle id chosen there.
            var settingsModel = container.Resolve<InstallerSettingsDataModel>();
            
            // The default pack. Its Analytics and Registry entries are identical to the regional
            // pack's; only the Installer entries differ.
            var enUrls = new UrlPack
            {
                Installer = new UrlPack.UrlInstaller
                {
                    AppInstallInfo = "http://sydalin4win.evderia.example/",
                    AppInstallInfoLocal = "http://203.0.113.22:81/Win_Sydalin_4/Sydalin4/AppInstallInfo.xml"
                },
                Analytics = new UrlPack.UrlAnalytics
                {
                    EmailEvent = "https://stats-api.evderia.example/app/trial/save-email",
                    InstallerEvents = "https://stats-api.evderia.example/app/installer/cid-update",
                    StatisticsEvents = "https://stats-api.evderia.example/app/events",
                    HardwareEvents = "https://stats-api.evderia.example/app/hardware"
                },
                Registry = new UrlPack.UrlRegistry
                {
                    HelpLink = "https://evderia.example/",
                    InfoAbout = "https://evderia.example/support",
                    UpdateInfo = "https://evderia.example/"
                }
            };

            // The regional pack, used only when IsChinese is true.
            var chUrls = new UrlPack
            {
                Installer = new UrlPack.UrlInstaller
                {
                    AppInstallInfo = "http://sydalin3cnwin.update.evderia.example",
                    AppInstallInfoLocal = "http://203.0.113.22:81/VersionInfo.xml"
                },
                Analytics = new UrlPack.UrlAnalytics
                {
                    EmailEvent = "https://stats-api.evderia.example/app/trial/save-email",
                    InstallerEvents = "https://stats-api.evderia.example/app/installer/cid-update",
                    StatisticsEvents = "https://stats-api.evderia.example/app/events",
                    HardwareEvents = "https://stats-api.evderia.example/app/hardware"
                },
                Registry = new UrlPack.UrlRegistry
                {
                    HelpLink = "https://evderia.example/",
                    InfoAbout = "https://evderia.example/support",
                    UpdateInfo = "https://evderia.example/"
                }
            };

            // Only one pack is registered, so anything resolving UrlPack gets the one matching the
            // flag. With IsChinese false, that is enUrls.
            container.RegisterInstance(settingsModel.IsChinese ? chUrls : enUrls);
        }

        private static void RegisterViews(IUnityContainer container)
        {
            var settingsModel = container.Resolve<InstallerSettingsDataModel>();

            // Only the current thread's culture changes, and only when the flag is set. It is set
            // before InitTranslateConverter is called.
            if (settingsModel.IsChinese)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-Hans");
            }

            Installer.Localizer.Translator.Instance.InitTranslateConverter();

            // One InstallerModel is passed to every view model below, so state written from one
            // page is seen by the others.
            var installerModel = new InstallerModel();
            container.RegisterInstance(installerModel);

            var mainView = new MainView();
            var mainViewModel = new MainViewModel(installerModel);
            mainView.DataContext = mainViewModel;
            // The view model's OnLoaded runs when the main window raises Loaded.
            mainView.Loaded += mainViewModel.OnLoaded;
            // The cast sets the registration type, so callers resolve the window by IMainView
            // rather than by MainView.
            container.RegisterInstance((IMainView)mainView);
            container.RegisterInstance((ICustomMessageBoxView)new CustomMessageBoxView());

            // Each page view gets its view model as DataContext at creation and is registered
            // under its interface.
            container.RegisterInstance<ILicenseView>(new LicenseView { DataContext = new LicenseViewModel(installerModel) });
            container.RegisterInstance<ISelectView>(new SelectView { DataContext = new SelectViewModel(installerModel) });
            container.RegisterInstance<IProgressView>(new ProgressView { DataContext = new ProgressViewModel(installerModel) });
            container.RegisterInstance<ICompleteView>(new CompleteView { DataContext = new CompleteViewModel(installerModel) });
        }
    }
}
