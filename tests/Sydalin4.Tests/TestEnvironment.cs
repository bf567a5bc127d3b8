using System;
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Native.Models;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sydalin4.Tests
{
    /// <summary>
    /// What the program's start sets up before its parts run: the application's identity, a
    /// container with the paths under a temporary folder, and the local URL set.
    /// </summary>
    public static class TestEnvironment
    {
        private static readonly object SyncRoot = new object();

        public static string AppDataFolder { get; } = Path.Combine(Path.GetTempPath(), "Sydalin4.Tests", Guid.NewGuid().ToString("N"));

        public static void EnsureInitialized()
        {
            lock (SyncRoot)
            {
                if (IOContainer.Instance != null)
                {
                    return;
                }

                ApplicationHelper.Init(new ApplicationInfo(ApplicationInfo.AppNameSydalin4, ApplicationInfo.AppNameSydalin4,
                    ApplicationIDEnum.Sydalin4, ApplicationTypeEnum.Normal, BundleIdEnum.Sydalin4, new Version(4, 0, 0, 1), 5));

                Directory.CreateDirectory(Path.Combine(AppDataFolder, ApplicationInfo.AppNameSydalin4));
                var container = new UnityContainer();
                container.RegisterInstance<IPathsProvider>(new TemporaryPathsProvider());
                container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelper>();
                IOContainer.Init(container);
                LocalOnlineUrls.EnsureInitialized();
                // There is no display to read the DPI from; a window would report this one.
                MonitorInfo.Dpi = MonitorInfo.DefaultDpi;
                // The WPF application registers the pack scheme that the parts' resource addresses use.
                _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            }
        }

        private class TemporaryPathsProvider : PathsProvider
        {
            public TemporaryPathsProvider()
                : base(ApplicationInfo.AppNameSydalin4)
            {
            }

            public override string GetSystemAppDataFolderPath() => AppDataFolder;
        }
    }
}
