/*
 * Supplies the application-specific pieces that ApplicationBase takes through overrides: injection
 * model, main window, mutex name, Mipl context, error-reporting endpoint, application info, online
 * URLs and splash window. The splash window is held in a field so that CloseSplashScreen closes
 * the same instance ShowSplashWindow opened.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Common.App;
using Common.App.ViewModels;
using Common.Infrastructure;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Sydalin4.MainContent.Models;
using Sydalin4.Splash;
using Sydalin4.ViewModels;

namespace Sydalin4
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : ApplicationBase
    {
        private SplashScreenWindow _window;
        private const string DamMutexName = "{6E9710E3-1F31-47A5-8BDB-A4C5DF755768}";

        protected override BaseInjectionModel GetInjectionModel(Dispatcher dispatcher, string name, bool isPlugin, bool isProfilePerformance) =>
            new InjectionModel(dispatcher, name, isPlugin, isProfilePerformance);

        /// <summary>
        /// The new view model's constructor resolves the top menu and disables it until
        /// InitializeAsync finishes.
        /// </summary>
        protected override MainWindowBase CreateMainWindow() => new MainWindow(new MainWindowViewModel());

        protected override string GetMutexName() => DamMutexName;

        protected override MiplWrapper.MiplContext GetMiplContext() => MiplWrapper.MiplContext.ContextLumaRefine;

        protected override string GetSentryLink() => "https://<sentry-key>@sentry.io/<project-id>";

        protected override ApplicationInfo GetAppInfo()
        {
            // The looks group shown before the user picks one (5, Essentials).
            const int defaultPresetsGroupId = (int)SydalinGroupPresets.Essentials;
            // The version is null when there is no managed entry assembly, because of the
            // null-conditional access.
            return new ApplicationInfo(ResourceAssembly.GetName().Name, "Sydalin4", ApplicationIDEnum.Sydalin4, ApplicationTypeEnum.Normal, BundleIdEnum.Sydalin4, Assembly.GetEntryAssembly()?.GetName().Version, defaultPresetsGroupId);
        }

        protected override void InitUrls() => UrlManager.Init(new Sydalin4OnlineUrls());

        protected override void ShowSplashWindow()
        {
            _window = new SplashScreenWindow();
            _window.Show();
        }

        protected override void CloseSplashScreen()
        {
            // The null-conditional close tolerates a splash that was never shown, and clearing the
            // field makes a second call do nothing.
            _window?.Close();
            _window = null;
        }
    }
}
