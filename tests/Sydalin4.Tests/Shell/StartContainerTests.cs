using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Infrastructure.Common;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Shell
{
    public class StartContainerTests
    {
        /// <summary>
        /// Interfaces whose construction takes WPF: views among the fields (navigation), the WPF
        /// application (presets list), the WPF dispatcher's calls (toolbar). WPF does not run on
        /// these machines.
        /// </summary>
        private static readonly Type[] WpfConstructed =
        {
            typeof(Common.Infrastructure.Interfaces.Models.INavigationModel),
            typeof(Common.Infrastructure.Interfaces.Models.IRightPanelNavigationModel),
            typeof(Common.PresetsList.Models.Interfaces.IPresetsListModel),
            typeof(Common.Infrastructure.Interfaces.ViewModels.ITopToolbarViewModel)
        };

        /// <summary>
        /// The container the start builds (App.GetInjectionModel -> InitIOC) gives an instance of
        /// each interface it registers, of the class registered for it, once the start has set
        /// the app storages (ApplicationBase.Init) and opened the catalog (CatalogPathCreator).
        /// </summary>
        [Fact]
        public void EachRegisteredInterfaceIsResolved()
        {
            IUnityContainer container = BuildStartContainer();

            var failures = new List<string>();
            foreach (var registration in container.Registrations.Where(r => r.RegisteredType.IsInterface && !WpfConstructed.Contains(r.RegisteredType)))
            {
                try
                {
                    object instance = container.Resolve(registration.RegisteredType, registration.Name);
                    if (instance == null || !registration.RegisteredType.IsInstanceOfType(instance))
                    {
                        failures.Add(registration.RegisteredType.Name + ": no instance");
                    }
                }
                catch (Exception exception)
                {
                    failures.Add(registration.RegisteredType.Name + ": " + exception.GetBaseException().Message);
                }
            }

            Assert.Empty(failures);
        }

        /// <summary>
        /// The start's container with what the start sets before the main content is made: the
        /// command mediators, the app storages and the catalog's path (under the test folder).
        /// </summary>
        internal static IUnityContainer BuildStartContainer()
        {
            TestEnvironment.EnsureInitialized();
            Core.CoreDocument.InitAppStorages();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            IUnityContainer container = new TemporaryInjectionModel().InitIOC();
            string catalogPath = Path.Combine(TestEnvironment.AppDataFolder, "start", "Catalog", "Sydalin Catalog.sydalin");
            Directory.CreateDirectory(Path.GetDirectoryName(catalogPath));
            container.Resolve<IDAMPathsProvider>().CatalogPathsProvider.SetCatalogFilePath(catalogPath);
            return container;
        }

        private class TemporaryInjectionModel : InjectionModel
        {
            public TemporaryInjectionModel()
                : base(Dispatcher.CurrentDispatcher, "Sydalin4", false, false)
            {
            }

            protected override Common.Infrastructure.ApplicationEnvironment.IPathsProvider GetPathsProvider(IUnityContainer container)
            {
                return PathsProvider ?? (PathsProvider = new TemporaryDAMPathsProvider());
            }
        }

        private class TemporaryDAMPathsProvider : DAMPathsProvider
        {
            public TemporaryDAMPathsProvider()
                : base("Sydalin4")
            {
            }

            public override string GetSystemAppDataFolderPath() => Path.Combine(TestEnvironment.AppDataFolder, "start");

            public override string GetPicturesFolderPath() => Path.Combine(TestEnvironment.AppDataFolder, "start", "Pictures");
        }
    }
}
