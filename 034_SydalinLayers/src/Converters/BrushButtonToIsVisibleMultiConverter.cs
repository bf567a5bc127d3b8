/*
 * Shows a brush button when mask, clone or mixer mode is on, except on an adjusted layer.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sydalin.Layers.Converters
{
    public class BrushButtonToIsVisibleMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isMaskMode = (bool)values[0];
            bool isCloneMode = (bool)values[1];
            bool isMixerMode = (bool)values[2];

            // The adjusted-layer flag wins: when it is set, the result is false even with all
            // three modes on.
            bool isAdjustedLayer = (bool)values[3];
            if (isAdjustedLayer)
                return false;

            return isMaskMode || isCloneMode || isMixerMode;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
