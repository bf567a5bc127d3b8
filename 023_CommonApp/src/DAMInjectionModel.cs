/*
 * Adds the DAM product's services on top of the library injection model. These include layers,
 * filter and effect factories, workspaces, history, presets, image menu items, the DAMMigrator
 * that start-up resolves, and the file menu view model. base.InitIOC runs first, so these
 * registrations take precedence over earlier ones for the same type. The workspaces list is built
 * once and cached.
 */
using System.Windows.Threading;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.Models;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Presets;
using Common.Core.Processing.RenderSettings;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Common.Web.Interfaces;
using Sydalin.Core.Providers;
using Sydalin.DAM.Gallery.Interfaces;
using Sydalin.DAM.Gallery.MenuItems.Image;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.Filters.Factories;
using Common.Core.Interfaces.Settings;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Converters;
using Sydalin.DAM.Core.Migration;
using MiplWrapper;
using Unity;
using Unity.Injection;

namespace Common.App
{
    public class DAMInjectionModel : LibraryInjectionModel
	{
		private IWorkspacesList _workspaceList;

		public DAMInjectionModel(Dispatcher dispatcher, string applicationName, bool isPlugin, bool isProfilePerformance)
            : base(dispatcher, applicationName, isPlugin,isProfilePerformance)
        {
        }

        /// <summary>
        /// Singletons registered here are shared by every resolve from this container.
        /// </summary>
        protected override void InitIOC(IUnityContainer container)
        {
            base.InitIOC(container);

            container.RegisterSingleton<ILayersManager, SydalinLayersManager>();
            container.RegisterSingleton<IFiltersInfoProvider, FiltersInfoProvider>();
            container.RegisterSingleton<IEffectsInfoParser, EffectsInfoParser>();
            container.RegisterSingleton<IWorkspacesManager, WorkspacesManager>();
            container.RegisterSingleton<IEffectsFactory, EffectsFactory>();
            container.RegisterSingleton<Sydalin.Filters.Interfaces.IFiltersFactory, FiltersFactory>();
            container.RegisterSingleton<IFiltersGroupFactory, FiltersGroupFactory<FiltersGroupDTO>>();
            container.RegisterSingleton<IHistoryStepNamesProvider, HistoryStepNamesProvider>();
            container.RegisterSingleton<IPresetSerializer, PresetSerializer>();
            container.RegisterSingleton<IAccessibleImageMenuItems, DAMAccessibleImageMenuItems>();
            container.RegisterSingleton<INonAccessibleImageMenuItems, DAMNonAccessibleImageMenuItems>();
            container.RegisterSingleton<ISmartFilterNameConverter, DAMSmartFilterNameConverter>();
            container.RegisterSingleton<IMigrator, DAMMigrator>();
            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            container.RegisterSingleton<IPresetLoader, PresetLoader>();
            // A concrete view-model type is mapped to a subclass, so resolving FileMenuViewModel
            // yields one shared L3FileMenuViewModel.
            container.RegisterSingleton<FileMenuViewModel, L3FileMenuViewModel>();
            // Each resolve builds a new EraseSettingsHelper, and Unity sets its ImageInpaintMethod
            // property to L3 after construction.
            container.RegisterType<IEraseSettings, EraseSettingsHelper>(new InjectionProperty("ImageInpaintMethod", ImageInpaintMethodEnum.L3));
        }

        /// <summary>
        /// Unity calls this factory on every resolve of IWorkspacesList, so the first call builds
        /// the list and later calls return the cached one. Its dependencies come from the same
        /// container and must already be registered. That holds because resolving only begins after
        /// InitIOC has returned.
        /// </summary>
        protected override IWorkspacesList GetWorkspacesList(IUnityContainer container)
		{
			if (_workspaceList == null)
			{
				IDAMPathsProvider pathsProvider = container.Resolve<IDAMPathsProvider>();
                IFiltersInfo filtersInfo = container.Resolve<IFiltersInfo>();
                IFiltersGroupFactory filtersGroupFactory = container.Resolve<IFiltersGroupFactory>();
                _workspaceList = new WorkspacesList(pathsProvider, "quick_awesome", filtersInfo, filtersGroupFactory);
			}
            return _workspaceList;
		}
    }
}
