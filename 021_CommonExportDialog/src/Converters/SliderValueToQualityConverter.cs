/*
 * Converts between an export quality from 20 to 100 and a slider position from 0 to 100 by linear
 * mapping, so the slider's whole travel covers only the allowed qualities.
 */
using System;
using System.Windows.Data;

namespace Common.ExportDialog.Converters
{
    public class SliderValueToQualityConverter : IValueConverter
    {
        private double _minQualityValue = 20;
        private double _maxQualityValue = 100;

        private double _minInputValue;
        private double _maxInputValue = 100;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return map((double)value, _minQualityValue, _maxQualityValue, _minInputValue, _maxInputValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return map((double)value, _minInputValue, _maxInputValue, _minQualityValue, _maxQualityValue);
        }

        /// <summary>
        /// Linear mapping with no clamping: Convert turns quality 60 into (60-20)*100/80 = 50, and
        /// ConvertBack turns 50 back into 60. Values outside the input range map outside the output
        /// range.
        /// </summary>
        private double map(double value, double in_min, double in_max, double out_min, double out_max)
        {
            return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }
    }
}
