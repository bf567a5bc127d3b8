/*
 * Starts and stops the desktop application. OnStartup sets up logging and crash reporting and
 * keeps to a single running instance unless in plugin mode. It then builds the Unity container
 * from the subclass's injection model, migrates and loads settings, and awaits
 * InitApplicationAsync. That method either handles a silent plugin run and shuts down, or shows a
 * splash, sets up storages, the MIPL library and the browser engine, and creates, initialises and
 * shows the main window. The mutex, the MIPL flag and the splash are fields shared by startup, the
 * crash handler and OnExit, which closes the catalog and tears down what startup brought up.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.App.Helpers;
using Common.App.ViewModels;
using Common.Core.Containers;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Settings;
using Common.Core.MiplModels;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.LoadImage.Models;
using Common.Licensing.Models;
using Common.Infrastructure.Logics.Special;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.Native.Helpers;
using Common.Plugin;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.WebBrowser.Helpers;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Infrastructure.Interfaces;
using MiplWrapper;
using SharpGL.WPF;
using Unity;
using CommandMediatorContainer = Common.Infrastructure.Mediators.CommandMediatorContainer;
using static Sydalin.DAM.Core.Settings.SettingsProvider;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.DataModels.Migration;
using Common.Update;

namespace Common.App
{
    /// <summary>
    /// Subclasses supply the product-specific pieces through the abstract members: the injection
    /// model, main window, mutex name, MIPL context, crash-report link, application info and URLs.
    /// </summary>
    public abstract class ApplicationBase : Application
    {
        /// <summary>
        /// Named mutex held for the process lifetime to mark this instance as the running one;
        /// stays null in plugin mode.
        /// </summary>
        private Mutex _mutex;
        /// <summary>
        /// Taken when the application object is constructed; OnMainWindowLoaded measures start-up
        /// time from it.
        /// </summary>
        private readonly DateTime _appStartUtc = DateTime.UtcNow;
        /// <summary>
        /// Set only when MIPL initialisation succeeds, so OnExit calls TearDown only in that case.
        /// </summary>
        private volatile bool _isMiplInited;

        private SplashScreen _splash;

        private IAnalyticsHelper _analyticsHelper;

        protected abstract BaseInjectionModel GetInjectionModel(Dispatcher dispatcher, string name, bool isPlugin, bool isProfilePerformance);

        protected abstract MainWindowBase CreateMainWindow();

        protected abstract string GetMutexName();

        protected abstract MiplContext GetMiplContext();

        protected abstract string GetSentryLink();

        protected abstract ApplicationInfo GetAppInfo();

        protected abstract void InitUrls();

        /// <summary>
        /// Order matters here: crash logging is up before anything else can fail, the container
        /// must exist before any Resolve, and settings are migrated before DAMSettings.Load. The
        /// catch logs and rethrows; because the method is async void, the rethrown exception is
        /// raised on the dispatcher's context rather than returned to a caller.
        /// </summary>
        protected async void OnStartup(object sender, StartupEventArgs e)
        {
            try
            {
                ApplicationHelper.InitDebugTraceListener();

                InitSentryLogger();

                ApplicationInfo appInfo = GetAppInfo();
                ApplicationHelper.Init(appInfo);

                bool isPluginMode = PluginHelper.Instance.IsPluginMode;
                // A second normal instance activates the first instance's window and shuts down.
                // Plugin runs skip the check, so more than one can run beside a normal instance.
                if (!isPluginMode && !TryInitMutex())
                {
                    return;
                }

                // Can be null, hence the fallback in the final log line.
                string applicationName = ResourceAssembly?.GetName().Name;

                LogSettings.Initialize();

                // LogSettings has to be initialised first because its profiling flag is passed
                // into the injection model.
                IOContainer.Init(GetInjectionModel(Dispatcher, applicationName, isPluginMode, LogSettings.IsProfilePerformance).InitIOC());

                // Must be inited befor DAMSettings, because need to load application setting
                IMigrator migrator = IOContainer.Instance.Resolve<IMigrator>();
                migrator.MigrateSettings();
                DAMSettings.Load();
                // Runs after settings are loaded and does not block the rest of start-up.
                SetSentryUserName();
                // A host's command line: its image, the path the result goes to and its options.
                PluginManager.Instance.Initialize(e.Args);

                IDAMPathsProvider pathsProvider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
                _analyticsHelper = IOContainer.Instance.Resolve<IAnalyticsHelper>();
                // Started once, then awaited either through the performance logger, which times it
                // under the name InitApplication, or directly.
                Task initTask = InitApplicationAsync(pathsProvider, migrator);
                if (LogSettings.IsProfilePerformance)
                {
                    await PerformanceLogger.LogExecutionTimeAsync(initTask, "InitApplication");
                }
                else
                {
                    await initTask;
                }

                // Reports the culture the translator settled on. ConfigureAwait(true) brings the
                // continuation back to the UI thread for the log line.
                await _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LanguageOnStartup, LicenseChecker.Instance.IsTrial, Translator.Instance.GetCurrentCulture().Name, "").ConfigureAwait(true);

                Log.Info($"{applicationName ?? "Application"} started.");
            }
            catch (Exception exc)
            {
                Log.Warning(exc);
                throw;
            }
        }

        /// <summary>
        /// The crash handlers are hooked here, so failures before this point are only seen by
        /// OnStartup's catch. ConfigureAwait(true) on each await keeps the continuations on the UI
        /// thread, which the splash and window creation need.
        /// </summary>
        private async Task InitApplicationAsync(IDAMPathsProvider pathsProvider, IMigrator migrator)
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            // A silent start does its work without any UI and ends the process; the logger is
            // disposed before Shutdown.
            if (PluginHelper.Instance.IsSilentStart)
            {
                PluginHelper.Instance.HandleSilentStartup(pathsProvider);
                SentryLogger.Dispose();
                Shutdown();
            }
            else
            {
                InitTranslator(pathsProvider);
                InitUrls();

                // The catalog migration result is handed on to the main window's view model
                // through InitializeAsync.
                MigrationResult migrationResult = await migrator.MigrateInitialCatalogAsync().ConfigureAwait(true);

                ShowSplashWindow();
                Init();
                CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
                InitWebBrowserEngine();
                DisableSystemProperty_LeftMenuDropAlignment();

                MainWindowBase window = CreateMainWindow();

                MainWindow = window;
                // Loaded is hooked before initialisation and Show, so the start-up timing and the
                // splash close run once the window appears.
                window.Loaded += OnMainWindowLoaded;
                await window.InitializeAsync(migrationResult).ConfigureAwait(true);
                window.Show();

                UpdateDialog.Show(true);
            }
        }

        private static void InitTranslator(IDAMPathsProvider pathsProvider)
        {
            Translator.InitTranslateConverter(new TranslationHelper(pathsProvider.GetAppSettingsFolder()), new ResourceHelper());
        }

        private void InitSentryLogger()
        {
            SentryLogger.Initialize(GetSentryLink());
            string culture_tag = CultureInfo.CurrentCulture.EnglishName;
            var asmName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            Version asmVersion = asmName.Version;
            string release_tag = string.Format("release_{0}.{1}.{2}", asmVersion.Major, asmVersion.Minor, asmVersion.Build);
            SentryLogger.Configure(culture_tag, release_tag);
        }

        private static void SetSentryUserName()
        {
            // The hardware id lookup runs on a pool thread, so start-up does not wait for it.
            Task.Run(() =>
                     {
                         SentryLogger.SetUserName(HardwareHelper.GetUserHID());
                     });
        }

        /// <summary>
        /// If a mutex of the same name can be opened, another instance is running; any exception
        /// from OpenExisting counts as none running. Returns true after creating and owning the
        /// mutex, with its release hooked to Exit. Returns false after asking the running instance
        /// to activate its window and shutting this one down.
        /// </summary>
        private bool TryInitMutex()
        {
            try
            {
                _mutex = Mutex.OpenExisting(GetMutexName());
            }
            catch
            {
                _mutex = null;
            }
            if (_mutex == null)
            {
                _mutex = new Mutex(true, GetMutexName());
                Exit += CloseMutexHandler;
                return true;
            }

            NativeMethods.PostActivateWindowMessage();

            SentryLogger.Dispose();
            Shutdown();
            return false;
        }

        protected void CloseMutexHandler(object sender, EventArgs e)
        {
            ReleaseMutex();
        }

        /// <summary>
        /// The attribute lets the handler run for corrupted-state exceptions on .NET Framework.
        /// Each inner exception of the aggregate is logged on its own.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            foreach (Exception exception in e.Exception.InnerExceptions)
            {
                Log.Error(exception);
            }
        }

        /// <summary>
        /// Captures the crash with an image-load tag when a document with a path is open. It then
        /// releases the mutex so a new instance can start, and disposes the logger last.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The blacklist hash is saved before the crash is reported, while the container is
            // still reachable. The window is read on the UI thread; a UI thread that does not
            // answer within the timeout gives null, so the report is still sent.
            DAMContainer container = Dispatcher.Invoke(DispatcherPriority.Send, TimeSpan.FromSeconds(2),
                new Func<DAMContainer>(() => (MainWindow?.DataContext as IMainWindowViewModelBase)?.Container)) as DAMContainer;
            container?.BlackListManager?.SaveHash();

            string path = container?.CurrentImageDocument?.ImagePath;
            var exc = e.ExceptionObject as Exception;
            ExceptionTag tag = null;
            if (!string.IsNullOrEmpty(path))
            {
                tag = new ExceptionTag(CrashType.ErrorTypeImageLoad, path);
            }

            SentryLogger.CaptureUnhandledException(exc, tag);
            ReleaseMutex();
            SentryLogger.Dispose();
        }

        /// <summary>
        /// Used by both the Exit handler and the crash handler. It is null-safe for plugin mode,
        /// where no mutex exists, and Dispose runs even if Close throws.
        /// </summary>
        private void ReleaseMutex()
        {
            try
            {
                _mutex?.Close();
            }
            finally
            {
                _mutex?.Dispose();
            }
        }


        /// <summary>
        /// Start-up time is the span since the application object was built. For example,
        /// constructed at 10:00:00.0 and loaded at 10:00:04.5 gives 4.5 s. The analytics call is
        /// not awaited.
        /// </summary>
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            var timeTillStartDuration = DateTime.UtcNow - _appStartUtc;
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.UILoadedTime, LicenseChecker.Instance.IsTrial, timeTillStartDuration, "");

            CloseSplashScreen();
        }

        protected void OnExit(object sender, ExitEventArgs e)
        {
            // The catalog is written when it is closed: the session's folders, marks and edits.
            (MainWindow?.DataContext as IMainWindowViewModelBase)?.Container?.CloseCatalog();
            // Runs the browser shutdown on the dispatcher's thread, the same thread that
            // initialised the engine during start-up.
            Dispatcher?.Invoke(ShutdownWebBrowserEngine);
            if (_isMiplInited)
            {
                MiplInit.TearDown();
            }
            SentryLogger.Dispose();
        }

        /// <summary>
        /// Fills the global AppStorages before anything reads them, then loads filters and
        /// workspaces. Last, it initialises MIPL with the application settings folder; the success
        /// flag decides teardown in OnExit.
        /// </summary>
        private void Init()
        {
            AppStorages.LoaderApp = new LoaderApp();
            AppStorages.LoaderApp.InitAppStorages();

            AppStorages.AppSettings = new AppSettings()
            {
                ProcessingSettings = new ProcessingSettings(
                    histogramBackground: System.Drawing.Color.FromArgb(0x212121),
                    presetFileExtension: ".lmp",
                    presetGroupFileExtension: ".mplumpack",
                    curvesBackground: System.Drawing.Color.FromArgb(0x454545)),
                IsRawDevelopApplyInLoadImage = false,
                IsRightPanelNavigationExtended = true,
                IsBackgroundSelectionDisabled = true,
                AppIconUri = new Uri("pack://application:,,,/sydalin_icon.ico")
            };

            // The filter catalogue and the workspaces ship beside the program; every document
            // opened takes its filters from them.
            IOContainer.Instance.Resolve<IFiltersInfo>().Load();
            IOContainer.Instance.Resolve<IWorkspacesList>().LoadWorkspaces();

            string appDataPath = IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder();
            _isMiplInited = (MiplInit.Initialize(GetMiplContext(), appDataPath) == MiplInitErrorCode.Success);
        }

        /// <summary>
        /// Primary screens wider than 2000 pixels get the double-size image: 2560 picks
        /// loading2x.png and 1920 picks loading.png. Show(false, false) keeps the splash open until
        /// CloseSplashScreen and does not make it topmost.
        /// </summary>
        protected virtual void ShowSplashWindow()
        {
            int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            _splash = (screenWidth > 2000) ? new SplashScreen("/Resources/loading2x.png") : new SplashScreen("/Resources/loading.png");
            _splash.Show(false, false);
        }

        protected virtual void CloseSplashScreen()
        {
            // A one-tick fade closes the splash almost at once.
            _splash.Close(TimeSpan.FromTicks(1));
        }

        /// <summary>
        /// When Windows is set to drop menus to the left, WPF's cached private value is overwritten
        /// so that menus open right-aligned. If the field is absent or the write throws, nothing
        /// changes.
        /// </summary>
        private void DisableSystemProperty_LeftMenuDropAlignment()
        {
            try
            {
                if (SystemParameters.MenuDropAlignment)
                {
                    var field = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                    field?.SetValue(null, false);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// A failed browser-engine start is logged, and start-up goes on without it.
        /// </summary>
        private void InitWebBrowserEngine()
        {
            try
            {
                var schemeHandler = new SchemeHandler();
                CefSharp.Cef.Initialize(BrowserHelper.GetCefSettings(schemeHandler));
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
            }
        }

        private void ShutdownWebBrowserEngine()
        {
            CefSharp.Cef.Shutdown();
        }
    }
}
