/*
 * Overlays tab that holds no filters and only shows the current layer. SetCurrentLayer and
 * UpdateLayerInfo both copy the layer's name and raw flag into bindable properties, and a null
 * layer gives an empty name and false. VisibilityChanged is never raised.
 */
#region Using Directives

using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using ILayer = Common.Core.Interfaces.ILayer;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
    public class OverlaysTabViewModel : ObservableItem, ITabViewModel
    {
        #region Private Properties

        private string _layerName;
        private bool _isRawLayer;

        #endregion

        #region Public Properties

        public FilterGroupType Type => FilterGroupType.Overlays;

        public string TypeName => "Overlays".Translate();

        public bool IsSelected { get; set; }
        public event Action<bool> VisibilityChanged;

        public bool IsRawLayer
        {
            get => _isRawLayer;
            set
            {
                _isRawLayer = value;
                RaisePropertyChanged();
            }
        }

        public string LayerName
        {
            get => _layerName;
            set
            {
                _layerName = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region ITabViewModel implementation

        public void SetCurrentLayer(ILayer currentLayer)
        {
            UpdateLayerInfo(currentLayer);
        }

        public void UpdateLayerInfo(ILayer currentLayer)
        {
            // Both setters raise change notifications even when the value has not changed.
            LayerName = currentLayer?.Name ?? string.Empty;
            IsRawLayer = currentLayer?.IsRaw ?? false;
        }

        #endregion
    }
}
