using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Common.Plugin.Enums;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Managers.Fake;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;
using static Common.Infrastructure.Events.ExportEvents;

namespace Sydalin4.Tests.Plugin
{
    public class PluginModeTests
    {
        /// <summary>
        /// Photoshop starts the program with its image: the image opens in the editor, and Apply
        /// writes it back beside the host's file under the name the host reads the result from.
        /// The program's plugin start runs in an application domain of its own, so the plugin mode
        /// and its catalog end with it.
        /// </summary>
        [Fact]
        public void TheHostsImageOpensAndApplyWritesItWhereTheHostReadsIt()
        {
            string folder = Path.Combine(TestEnvironment.AppDataFolder, "Host");
            Directory.CreateDirectory(folder);
            string hostImage = CoreDocument.WriteImage(Path.Combine(folder, "shot.png"), 80, 60);
            AppDomain host = AppDomain.CreateDomain("Photoshop's start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                host.SetData("host image", hostImage);
                host.DoCallBack(StartFromHost);
            }
            finally
            {
                AppDomain.Unload(host);
            }

            using (Image result = Image.FromFile(Path.Combine(folder, "shot_Sydalin4-edit.png")))
            {
                Assert.Equal(ImageFormat.Png, result.RawFormat);
                Assert.Equal(new Size(80, 60), result.Size);
            }
        }

        /// <summary>
        /// The start as a host makes it: the host's command line handed to the plugin manager, the
        /// plugin mode's catalog, the main content, then the image from the command line and Apply.
        /// </summary>
        private static void StartFromHost()
        {
            string[] args = { "photoshop", (string)AppDomain.CurrentDomain.GetData("host image") };
            IUnityContainer container = CatalogEditTests.RegisterCatalogEditing();
            container.RegisterSingleton<IDBManager, DBManagerFake>();
            container.RegisterSingleton<IImagesManager, ImagesManagerPlugin>();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            // PluginHelper reads the host's id from the process's command line, here the test runner's.
            typeof(PluginHelper).GetProperty(nameof(PluginHelper.CurrentPlugin)).SetValue(PluginHelper.Instance, PluginEnum.Photoshop);
            PluginManager.Instance.Initialize(args);

            DAMContainer damContainer = container.Resolve<DAMContainer>();
            string root = Path.GetDirectoryName(args[1]);
            damContainer.InitManagersAsync(new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root)).Wait();
            IImageLoader loader = container.Resolve<IImageLoader>();
            new Sydalin.DAM.MainContent.Models.MainContentModel(loader, container.Resolve<IDAMPathsProvider>(), damContainer);
            var mainContent = new Sydalin4.MainContent.Models.MainContentModel(loader, container.Resolve<IDAMPathsProvider>(), damContainer,
                container.Resolve<IDAMStateSettings>());
            damContainer.NodeManager.InitNodesAsync().Wait();
            Task<IImageDocument> opened = CatalogEditTests.NextDocument();
            Assert.True(mainContent.OpenImageFromArgs(new[] { "Sydalin4.exe" }.Concat(args).ToArray(), null));
            damContainer.GalleryManager.RaiseReadyForImagesLoading();
            Assert.Equal(args[1], opened.Result.ImagePath);

            var finished = new TaskCompletionSource<ExportResultEnum>();
            EventContainer.EventInstance.EventAggregator.GetEvent<ExportFinished>().Subscribe(result => finished.TrySetResult(result), true);
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().FilesCommands.ExportToPlugin.Execute();
            Assert.True(finished.Task.Wait(TimeSpan.FromSeconds(30)));
        }
    }
}
