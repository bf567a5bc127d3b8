/*
 * Builds the Unity container used across the application. InitIOC registers the shared image
 * reading and writing, preview, texture, rendering, task, storage, analytics and filter services.
 * It then calls the abstract InitIOC overload so a subclass can add or replace registrations, and
 * workspaces and paths come from abstract factory methods. The Windows dispatcher passed in is
 * wrapped once into the IDispatcher that every resolve receives.
 */
using System;
using System.Windows.Threading;
using Common.Core.Controllers;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Presets;
using Common.Core.Interfaces.Settings;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.Models;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.Core.Models.Presets;
using Common.Core.Processing.Presets;
using Common.Core.MiplModels;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.LoadImage.Models;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Sydalin.Core.Providers;
using Sydalin.Core.Storages;
using MiplWrapper;
using SharpGL.WPF;
using Unity;

namespace Common.App
{
    public abstract class BaseInjectionModel
    {
        /// <summary>
        /// The UI dispatcher that the IDispatcher wrapper is built around.
        /// </summary>
        private readonly Dispatcher _windowsDispatcher;

        protected readonly string ApplicationName;

        private IDispatcher _applicationDispatcher;

        /// <summary>
        /// Both arguments are required; a null throws ArgumentNullException at construction rather
        /// than at the first resolve.
        /// </summary>
        protected BaseInjectionModel(Dispatcher dispatcher, string applicationName)
        {
            _windowsDispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            ApplicationName = applicationName ?? throw new ArgumentNullException(nameof(applicationName));
        }

        /// <summary>
        /// RegisterType entries give a new instance per resolve, and RegisterSingleton entries give
        /// one per container. The subclass hook runs last, so a later registration of the same
        /// interface replaces the base one.
        /// </summary>
        public IUnityContainer InitIOC()
        {
            IUnityContainer container = new UnityContainer();

            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IConvertImageHelper, ConvertImageHelper>();
            container.RegisterType<IPreviewReader, MiplPreviewReader>();
            container.RegisterType<IExifLoader, ExifLoader>();
            container.RegisterType<IImageReader, MiplImageReader>();
            container.RegisterType<IImageReaderWrapper, ImageReaderWrapper>();
            container.RegisterType<IMiplExifReader, MiplExifReader>();
            container.RegisterType<IImageWriter, MiplImageWriter>();
            container.RegisterType<IImageWriterWrapper, ImageWriterWrapper>();
            container.RegisterType<ITextureLoader, TextureLoader>();
            container.RegisterType<IPreviewLoader, PreviewLoader>();
            container.RegisterType<IImageLoader, ImageLoader>();
            container.RegisterSingleton<OpenGLContext>();
            // Factory registrations are called on each resolve, so the factories themselves must
            // cache whatever has to be shared.
            container.RegisterFactory<IDispatcher>(GetDispatcher);
            container.RegisterSingleton<ITaskManager, TaskManager>();
            container.RegisterSingleton<IUIController, UIController>();
            container.RegisterSingleton<IRenderManager, RenderManager>();
            container.RegisterSingleton<SydalinStorage>();
            container.RegisterType<INumberGeneratorService, NumberGeneratorService>();
            container.RegisterSingleton<IPresetsStorage, PresetsStorage>();
            container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelper>();
            container.RegisterSingleton<IRuntimeInfoProvider, RuntimeInfoProvider>();
            container.RegisterSingleton<IFiltersInfo, FiltersInfo>();
            container.RegisterFactory<IWorkspacesList>(GetWorkspacesList);
            container.RegisterFactory<IPathsProvider>(GetPathsProvider);
            container.RegisterSingleton<IPresetDeserializer, PresetDeserializer>();
            InitIOC(container);

            return container;
        }

        protected abstract void InitIOC(IUnityContainer container);

        protected abstract IWorkspacesList GetWorkspacesList(IUnityContainer container);

        protected abstract IPathsProvider GetPathsProvider(IUnityContainer container);

        /// <summary>
        /// Creates the ApplicationDispatcher on the first call and returns the same one afterwards,
        /// so all consumers share one wrapper around the Windows dispatcher.
        /// </summary>
        private IDispatcher GetDispatcher(IUnityContainer container)
        {
            return _applicationDispatcher ?? (_applicationDispatcher = new ApplicationDispatcher(_windowsDispatcher));
        }
    }
}
