namespace Common.Filters.Helpers
{
    public struct ColorHSL
    {
        /// <summary>
        /// Separate fields of a hue, saturation and lightness color.
        /// </summary>
        public double Hue; // 'H' may have a different value in HSV and HSL
        public double Saturation; // 'S' may have a different value in HSV and HSL
        public double Lightness; // 'Lightness' may correspond to 'Light' or 'Luminance' or 'Brightness'
    }
}
