namespace Common.Settings
{
    /// <summary>
    /// The panels' visibility kept in CommonSettings.
    /// </summary>
    public class VisibilitySettings
    {
        public bool RightPanelVisibility { get; set; } = true;
    }
}
