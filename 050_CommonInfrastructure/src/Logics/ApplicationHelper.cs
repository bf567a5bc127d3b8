/*
 * Process-wide application state built around a singleton that Init creates once from an
 * ApplicationInfo; instance members can only be reached through Instance after Init has run. The
 * product flags and IsEnabled read AppInfo's ApplicationID and ApplicationType. Normal editions
 * allow every permission, while Express editions deny fixed lists. Static helpers close the main
 * window through a dispatcher at idle priority, kill the process after disposing SentryLogger, and
 * check or request administrator rights by relaunching the executable with the "runas" verb.
 * ClientId is read lazily from id.dat in the settings folder, which is found through the Unity
 * container.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using Unity;

namespace Common.Infrastructure.Logics
{
    public class ApplicationHelper
    {
        private string _clientId;

        public static ApplicationHelper Instance { get; private set; }

        public string ClientId
        {
            // Null means the id has not been loaded yet. LoadClientId returns an empty string on a
            // missing file or a read error, and because empty is not null, that result is cached
            // and the file is not read again.
            get => _clientId ?? (_clientId = LoadClientId());
        }

        public ApplicationInfo AppInfo { get; private set; }

        /// <summary>
        /// Only Init sets this, and it always sets false.
        /// </summary>
        public bool IsTreyRalneria { get; private set; }
        public bool IsAurora => AppInfo.ApplicationID == ApplicationIDEnum.Aurora2018;
        public bool IsSydalin => AppInfo.ApplicationID == ApplicationIDEnum.Sydalin3 || AppInfo.ApplicationID == ApplicationIDEnum.Sydalin4 || AppInfo.ApplicationID == ApplicationIDEnum.SydalinFlex;
        public bool IsExpress => AppInfo.ApplicationType == ApplicationTypeEnum.Express;
        /// <summary>
        /// An exact, case-sensitive match on the licensing name.
        /// </summary>
        public bool IsChinese => AppInfo.AppNameLicensing == "Sydalin3cn";

        public string FullAppVersion => GetFullAppVersion();
        /// <summary>
        /// Worked out on each read: 19 for Aurora2018 and float.MaxValue for every other
        /// application id.
        /// </summary>
        public float DocumentVersion => GetCurrentDocumentVersion();

        public static void Init(ApplicationInfo appInfo)
        {
            // Only the first call has any effect; later calls with another ApplicationInfo are
            // ignored, and no lock guards the check.
            if (Instance == null)
            {
                Instance = new ApplicationHelper
                {
                    AppInfo = appInfo,
                    IsTreyRalneria = false
                };
            }
        }

        public static void InitDebugTraceListener()
        {
        }

        public static void ForceExit()
        {
            // Kill ends the process at once without running any shutdown code, so SentryLogger is
            // disposed first to let it release its resources.
            SentryLogger.Dispose();
            Process.GetCurrentProcess().Kill();
        }

        public static void CloseApplication()
        {
            // Dispatcher.Invoke is synchronous: the caller waits until the dispatcher reaches
            // ApplicationIdle priority and the window has closed. With no current Application this
            // does nothing.
            Application.Current?.Dispatcher.Invoke(
                CloseMainWindow,
                DispatcherPriority.ApplicationIdle);
        }

        public static void CloseApplication(IDispatcher dispatcher)
        {
            // A null dispatcher makes this a no-op.
            dispatcher?.Invoke(
                CloseMainWindow,
                DispatcherPriority.ApplicationIdle);
        }

        public static bool IsRunnedAsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public void AskAdminPermission(string message)
        {
            // Only OK acts; Cancel or closing the box leaves the application running unchanged.
            if (MessageBox.Show(message, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Shutdown is requested first, and control still returns here, so Elevate starts
                // the new copy while this one is shutting down.
                Application.Current.Shutdown();
                Elevate();
            }
        }

        private void Elevate()
        {
            // The "runas" verb with UseShellExecute asks Windows to start the same executable with
            // administrator rights, which shows the elevation prompt; the new copy starts in the
            // current working directory.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = System.Windows.Forms.Application.ExecutablePath,
                Verb = "runas"
            };

            try
            {
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // A declined elevation prompt surfaces here as an exception, and it is only logged
                // as a warning.
                Log.Warning(ex);
            }
        }

        public bool IsEnabled(PermissionEnum permission)
        {
            // Dispatches first by product, then by edition; an unknown application id or edition
            // type denies every permission.
            switch (AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.Aurora2018: return IsEnabledAurora(permission);
                case ApplicationIDEnum.Sydalin3:
                case ApplicationIDEnum.Sydalin4:
                case ApplicationIDEnum.SydalinFlex: return IsEnabledSydalin(permission);
                default: return false;
            }
        }

        private bool IsEnabledAurora(PermissionEnum permission)
        {
            switch (AppInfo.ApplicationType)
            {
                case ApplicationTypeEnum.Normal: return IsEnabledAuroraNormal(permission);
                case ApplicationTypeEnum.Express: return IsEnabledAuroraExpress(permission);
                default: return false;
            }
        }

        private bool IsEnabledAuroraNormal(PermissionEnum permission)
        {
            return true;
        }

        /// <summary>
        /// The listed permissions are denied in Aurora Express, and any value not listed is
        /// allowed.
        /// </summary>
        private bool IsEnabledAuroraExpress(PermissionEnum permission)
        {
            switch (permission)
            {
                case PermissionEnum.LoadRAWImages:
                case PermissionEnum.Load32bitImages:
                case PermissionEnum.LoadMore3ImgesToHDR:
                case PermissionEnum.LightroomPlugin:
                case PermissionEnum.PhotoshopPlugin:
                case PermissionEnum.LuminosityMask:
                case PermissionEnum.LinearGradientMask:
                case PermissionEnum.RadialGradientMask:
                case PermissionEnum.FeatherDensity:
                case PermissionEnum.DodgeBurn:
                case PermissionEnum.ChromaticAbberationReduction:
                case PermissionEnum.Transform:
                case PermissionEnum.LensCorrection:
                case PermissionEnum.History:
                case PermissionEnum.TreyRatcliffPresets:
                case PermissionEnum.CaptainKimoPresets:
                case PermissionEnum.SergeRamelliPresets:
                case PermissionEnum.ExportNotOnlysRGB:
                case PermissionEnum.ResizeOnExport:
                case PermissionEnum.SharpenOnExport:
                case PermissionEnum.BatchProcessing:
                case PermissionEnum.LoadBracketsAsNewLayer:
                case PermissionEnum.LoadHDRImageFormats:
                    return false;
                default: return true;
            }
        }

        private bool IsEnabledSydalin(PermissionEnum permission)
        {
            switch (AppInfo.ApplicationType)
            {
                case ApplicationTypeEnum.Normal: return IsEnabledSydalinNormal(permission);
                case ApplicationTypeEnum.Express: return IsEnabledSydalinExpress(permission);
                default: return false;
            }
        }

        private bool IsEnabledSydalinNormal(PermissionEnum permission)
        {
            return true;
        }

        /// <summary>
        /// The listed permissions are denied in Sydalin Express, and any value not listed is
        /// allowed.
        /// </summary>
        private bool IsEnabledSydalinExpress(PermissionEnum permission)
        {
            switch (permission)
            {
                case PermissionEnum.LoadRAWImages:
                case PermissionEnum.LoadDocument:
                case PermissionEnum.SaveDocument:
                case PermissionEnum.LightroomPlugin:
                case PermissionEnum.PhotoshopPlugin:
                case PermissionEnum.PhotoshopElementsPlugin:
                case PermissionEnum.History:
                case PermissionEnum.UserPresets:
                case PermissionEnum.BatchProcessing:
                case PermissionEnum.ShowRightPanel:
                case PermissionEnum.HidePresetsList:
                case PermissionEnum.ToolsBesidesCrop:
                    return false;
                default: return true;
            }
        }

        private string GetFullAppVersion()
        {
            return AppInfo.AppVersionFull;
        }

        public string GetAboutVersion()
        {
            Version version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
            return $"{version.ToString(3)} ({version.Revision})";
        }

        private float GetCurrentDocumentVersion()
        {
            float docVersion;
            switch (AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.Aurora2018:
                    docVersion = 19f;
                    break;
                default:
                    docVersion = float.MaxValue;
                    break;
            }

            return docVersion;
        }

        private static string LoadClientId()
        {
            // The container is resolved on the first ClientId read, so IPathsProvider must be
            // registered by then, or Resolve throws and nothing is cached.
            IPathsProvider pathsProvider = ApplicationEnvironment.IOContainer.Instance.Resolve<IPathsProvider>();
            string fileName = Path.Combine(pathsProvider.GetAppSettingsFolder(), "id.dat");

            if (!File.Exists(fileName))
            {
                return string.Empty;
            }

            try
            {
                // The file content is returned as is, including any whitespace or trailing
                // newline.
                string id = File.ReadAllText(fileName);
                return id;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return string.Empty;
        }

        private static void CloseMainWindow()
        {
            // Does nothing when there is no application or no main window.
            Application.Current?.MainWindow?.Close();
        }

        public static void ShowApplication()
        {
            Application.Current?.MainWindow?.Show();
        }
    }
}
