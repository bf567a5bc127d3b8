/*
 * Chooses the on/off icon for a layer row from its enabled state and its selection, hover, preview
 * and mask flags, and returns null when no icon should show. Layers disabled by the user or
 * through their hierarchy get the off icon. Enabled layers show an on icon only when hovered,
 * previewed or masked, and a selected one uses the over variant.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Sydalin.Layers.Converters
{
    public class LayerEnabledOverSelectedToImageMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 5)
                return null;

            var isEnabled = (LayerEnabledEnum)values[0];
            var isSelected = (bool)values[1];
            var over = (bool)values[2];
            var isShowPreview = (bool)values[3];
            var isMask = (bool)values[4];

            Uri url = null;
            switch (isEnabled)
            {
                case LayerEnabledEnum.Enable:
                    {
                        if (isShowPreview || over || isMask)
                            url = isSelected ? 
                                new Uri(@"pack://application:,,,/Sydalin.Layers;component/Resources/layer_on_over@2x.png", UriKind.Absolute) : 
                                new Uri(@"pack://application:,,,/Sydalin.Layers;component/Resources/layer_on@2x.png", UriKind.Absolute);
                        break;
                    }
                case LayerEnabledEnum.DisableInHierarchy:
                case LayerEnabledEnum.DisableByUser:
                    url = new Uri(@"pack://application:,,,/Sydalin.Layers;component/Resources/layer_off@2x.png", UriKind.Absolute);
                    break;
            }
            
            return url != null ? new BitmapImage(url) : null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
