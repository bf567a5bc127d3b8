namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Describes the zoom mode to apply for Bitmap, when it is rendered to specific target control.
    /// <para>Mirrors ZoomModeEnum.h</para>
    /// </summary>
    public enum ZoomModeEnum
    {
        /// <summary>
        /// BitmapImage will be zoomed in order to occupy the entire target UI element.
        /// <para>Mirrors ZOOM_ON_FIT</para>
        /// </summary>
        Fit,

        /// <summary>
        /// One BitmapImage pixel will correspond to one target control pixel.
        /// <para>Mirrors ZOOM_100</para>
        /// </summary>
        Zoom100
    }
}
