namespace Common.Settings
{
    /// <summary>
    /// The panels the user has shown or hidden, kept with the common settings. The right panel is
    /// shown until it is hidden.
    /// </summary>
    public class VisibilitySettings
    {
        public bool RightPanelVisibility { get; set; } = true;
    }
}
