namespace Common.Cursors.Enums
{
    /// <summary>
    /// Набор видов иконок курсоров
    /// </summary>
    public enum CursorEnum
    {
        /// <summary>
        /// Each value chooses an image and hot spot through CursorHelper.
        /// </summary>
        HandOpen,
        HandClosed,
        Picker,
        Rotate,
		Zoom
    }
}
