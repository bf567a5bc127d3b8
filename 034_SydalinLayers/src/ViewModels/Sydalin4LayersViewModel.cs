/*
 * Keeps the list of layer row view models in step with LayersModel through its events.
 * LayersUpdated rebuilds the whole list, LayerAdded inserts one row and selects it, and
 * FiltersGroupChanged makes the current row re-evaluate IsChanged. The list is ordered top-first:
 * the model's first layer becomes a locked row at the end, and the rest appear in reverse model
 * order.
 */
using Common.Core.Interfaces;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.Layers.Models;
using System.Linq;

namespace Sydalin.Layers.VIewModels
{
    public class Sydalin4LayersViewModel : LayersViewModelBase
    {
        /// <summary>
        /// Kept so each new row can be given the container's CurrentImageDocument.
        /// </summary>
        private readonly SydalinContainer _container;

        public Sydalin4LayersViewModel(SydalinContainer container, LayersModel layersModel) : base(container, layersModel)
        {
            _container = container;
            _layersModel.LayerAdded += OnLayerAdded;
            _layersModel.LayersUpdated += OnLayersUpdated;
            _layersModel.FiltersGroupChanged += OnFiltersGroupChanged;

            // Subscriptions happen before the first build, so the list is filled once at
            // construction and then follows the events.
            UpdateLayers();
        }

        private void OnFiltersGroupChanged()
        {
            if (CurrentLayer is Sydalin4LayerViewModel layerViewModel)
            {
                layerViewModel.RaiseIsChanged();
            }
        }

        private void OnLayersUpdated()
        {
            UpdateLayers();
        }

        /// <summary>
        /// A null layer is ignored. When afterLayerID matches no row, the new row goes to index 0,
        /// the top.
        /// </summary>
        private void OnLayerAdded(ILayer layer, uint afterLayerID)
        {
            if (layer == null)
            {
                return;
            }

            Sydalin4LayerViewModel selectedLayer = new Sydalin4LayerViewModel(layer, _container.CurrentImageDocument);

            LayerViewModelBase layerAfter = _layers.FirstOrDefault(x => x.ID == afterLayerID);

            if (layerAfter == null)
            {
                _layers.Insert(0, selectedLayer);
            }
            else
            {
                int indexAfterLayer = _layers.IndexOf(layerAfter);
                // Inserting at the found row's index pushes that row down, so the new layer sits
                // directly above it. For example, list [C, B, A] with afterLayerID of B becomes
                // [C, New, B, A].
                _layers.Insert(indexAfterLayer, selectedLayer);
            }

            // The new row becomes current and the model is told, unless it was already current.
            if (CurrentLayer?.ID != selectedLayer.ID)
            {
                CurrentLayer = selectedLayer;
                _layersModel.SetCurrentLayer(CurrentLayer.ID);
                UpdateCurrentLayerElements();
            }

            // The row count changed, so remove availability and IsCanAddNewLayer are refreshed.
            RemoveLayerCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(IsCanAddNewLayer));
        }

        private void UpdateLayers()
        {
            // The selected ID is captured before the rebuild so it can be reselected among the new
            // row objects.
            uint? currentSelectedLayerID = CurrentLayer?.ID;
            var newLayers = new System.Collections.ObjectModel.ObservableCollection<LayerViewModelBase>();

            var layers = _layersModel.GetLayers();

            if (layers.Any())
            {
                // The model's first layer becomes a locked row; in plugin mode it takes the
                // plugin's original image name.
                Sydalin4LayerViewModel originalLayer = new Sydalin4LayerViewModel(layers.FirstOrDefault(), _container.CurrentImageDocument, true);

                if (Common.Plugin.PluginManager.Instance.IsPluginMode)
                {
                    originalLayer.Name = Common.Plugin.PluginManager.Instance.OriginalImageName;
                }
                newLayers.Insert(0, originalLayer);
            }

            foreach (var layer in layers.Skip(1))
            {
                // Each remaining layer is inserted at 0, which reverses the order: model [A, B, C]
                // yields [C, B, A], with A the locked row.
                newLayers.Insert(0, new Sydalin4LayerViewModel(layer, _container.CurrentImageDocument));
            }

            Layers = newLayers;

            if (currentSelectedLayerID.HasValue)
            {
                // If the previously selected ID no longer exists, SelectLayer receives null.
                SelectLayer(newLayers.FirstOrDefault(x => x.ID == currentSelectedLayerID.Value));
            }
            RaisePropertyChanged(nameof(IsCanAddNewLayer));
        }
    }
}
