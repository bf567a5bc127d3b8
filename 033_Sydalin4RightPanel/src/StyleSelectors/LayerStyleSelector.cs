/*
 * Chooses a layer row's style from three settable styles: base layers first, then image or
 * adjustment layers by their type.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Enums;
using Sydalin.Layers.VIewModels;

namespace Sydalin4.RightPanel.StyleSelectors
{
    public class LayerStyleSelector : StyleSelector
    {
        public Style ImageLayerStyle { get; set; }

        public Style AdjustmentLayerStyle { get; set; }

        public Style BaseLayerStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A direct cast: any item that is not a Sydalin4LayerViewModel throws
            // InvalidCastException, and null throws on the next line.
            var layerViewModel4 = (Sydalin4LayerViewModel)item;

            // This is checked before the type switch, so a base layer gets BaseLayerStyle whatever
            // its LayerType is.
            if (layerViewModel4.IsBaseLayer)
            {
                return BaseLayerStyle;
            }

            switch (layerViewModel4.LayerType)
            {
                case LayerTypeEnum.Image:
                    return ImageLayerStyle;

                case LayerTypeEnum.Adjustment:
                    return AdjustmentLayerStyle;

                // Any other layer type returns null, as does a matching style property that was
                // never set, so this selector chooses no style.
                default:
                    return null;
            }
        }
    }
}
