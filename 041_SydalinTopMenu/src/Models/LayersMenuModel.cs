/*
 * Backs the layers menu. Adjustment and image layers are added directly through the layers service
 * of the last document announced by NewDocumentCreated. Stamped and merge layers go through the
 * mediator's shared layer commands. Every enable check needs a navigation flag, true only for a
 * listed set of views while the Layers permission is enabled. The direct checks also need a
 * document, its service and the service's CanAddNewLayer. Image files are loaded on a pool thread
 * through the injected loader and reader, and navigation or current-layer changes raise one shared
 * callback.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using Sydalin.Core.Containers;
using Prism.Events;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MiplWrapper;
using Common.Core;
using Common.Infrastructure.Mediators;

namespace Sydalin.TopMenu.Models
{
    public class LayersMenuModel
    {
        #region Private Fields

        /// <summary>
        /// Both injected dependencies are used only by AddImageLayer to read a file into a texture.
        /// </summary>
        private readonly ITextureLoader _textureLoader;
        private readonly IImageReaderWrapper _imageReader;

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Replaced on every NewDocumentCreated, together with _layersService.
        /// </summary>
        private IImageDocument _document;
        private ILayersService _layersService;
        /// <summary>
        /// False until the first navigation; true only for the views listed in
        /// OnNavigationToModuleChanged, and only while the Layers permission is enabled.
        /// </summary>
        private bool _isEnabledAddLayers;

        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion //Private Fields

        #region Public Events

        /// <summary>
        /// One callback shared by all five Get methods; listeners re-query each of them after it
        /// fires.
        /// </summary>
        public Action EnabledAddLayersChanged;

        #endregion //Public Events

        #region Constructors

        public LayersMenuModel(IImageReaderWrapper imageReader, ITextureLoader textureLoader)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _textureLoader = textureLoader.OrThrowIfNull(nameof(textureLoader));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs synchronously and does nothing without a document or service. Only cancellation is
        /// caught.
        /// </summary>
        public void AddAdjustmentLayer()
        {
            try
            {
                if (_document != null && _layersService != null)
                    _layersService.AddAdjustmentLayerAfterCurrent(_document, _document.CancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Returns before the file is read: Task.Run schedules the load and the layer add on a pool
        /// thread, and the task is not awaited.
        /// </summary>
        public void AddImageLayer(string pathToFile)
        {
            try
            {
                if (_layersService != null)
                {
                    // Copied into locals so the task captures these references rather than the
                    // fields, and a new document arriving meanwhile does not change which
                    // document is used.
                    var loader = _textureLoader;
                    var imageReader = _imageReader;
                    var document = _document;
                    var layersService = _layersService;
                    Task.Run(() =>
                    {
                        // Mipmaps are generated and the image is not treated as opaque; the
                        // captured document's token can cancel the load.
                        IMiplImage texture = loader.LoadImage(imageReader, pathToFile,
                            generateMipmaps: true, opaque: false, document.CancellationToken);

                        // A failed load that yields null adds no layer and reports nothing.
                        if (texture == null)
                            return;

                        // The layer takes the file name with its extension, so a path ending in
                        // sky.png gives a layer named sky.png; the full path is passed too.
                        layersService.AddImageLayerAfterCurrent(document, texture, Path.GetFileName(pathToFile),
                            pathToFile, document.CancellationToken);
                    });
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void AddStampedLayer()
        {
            _mediatorContainer.LayersCommands.AddStamped.Execute();
        }

        public void AddMergeAllLayer()
        {
            _mediatorContainer.LayersCommands.MergeAll.Execute();
        }

        public void AddMergeVisibleLayer()
        {
            _mediatorContainer.LayersCommands.MergeVisible.Execute();
        }

        public bool GetCanAddAdjustmentLayer()
        {
            // The conditions short-circuit left to right, so CanAddNewLayer is only reached with a
            // non-null document and service.
            return _isEnabledAddLayers && (_document != null) && (_layersService != null) && _layersService.CanAddNewLayer(_document);
        }

        public bool GetCanAddImageLayer()
        {
            return _isEnabledAddLayers && (_document != null) && (_layersService != null) && _layersService.CanAddNewLayer(_document);
        }

        public bool GetCanAddMergeAllLayer()
        {
            // Merge checks use the shared command's state instead of the local document.
            return _isEnabledAddLayers && _mediatorContainer.LayersCommands.MergeAll.CanExecute();
        }

        public bool GetCanAddMergeVisibleLayer()
        {
            return _isEnabledAddLayers && _mediatorContainer.LayersCommands.MergeVisible.CanExecute();
        }

        public bool GetCanAddStampedLayer()
        {
            // Needs both the shared command's state and the local document check.
            return _isEnabledAddLayers 
                && _mediatorContainer.LayersCommands.AddStamped.CanExecute() 
                && (_document != null) 
                && (_layersService != null) 
                && _layersService.CanAddNewLayer(_document);
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the flag and fetches the mediator before subscribing, so both are ready when
        /// handlers run.
        /// </summary>
        private void Init()
        {
            _isEnabledAddLayers = false;
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _eventAggregator.GetEvent<NewDocumentCreated>()
                .Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayerChanged>()
                .Subscribe(OnCurrentLayerCanged, ThreadOption.UIThread);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            // A null document also clears the service, which disables the direct add checks.
            _layersService = document?.LayersService;
        }

        /// <summary>
        /// Unlike the other menus, Gallery and Raw are not listed here, so navigating to Gallery
        /// disables every add check whatever the permission.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            _isEnabledAddLayers = false;
            switch (module)
            {
                case NavigationToViewEnum.Preview:
                case NavigationToViewEnum.Layers:
                case NavigationToViewEnum.Filters:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.PreviousFile:
                case NavigationToViewEnum.NextFile:
                case NavigationToViewEnum.Geometry:
                    _isEnabledAddLayers = ApplicationHelper.Instance.IsEnabled(PermissionEnum.Layers);
                    break;
                default:
                    break;
            }

            EnabledAddLayersChanged?.Invoke();
        }

        /// <summary>
        /// The layer is not used; a new current layer may change what CanAddNewLayer answers, so
        /// listeners re-query.
        /// </summary>
        private void OnCurrentLayerCanged(ILayer layer)
        {
            EnabledAddLayersChanged?.Invoke();
        }
        #endregion //Private Methods
    }
}
