namespace Common.Plugin.Models
{
    /// <summary>
    /// The Photoshop Elements host: the same folders, found under its own registry key.
    /// </summary>
    public class PsElementsPluginModel : PhotoshopPluginModel
    {
        protected override PsPluginSettingsBase CreateSettings(string appName)
        {
            return new PsElementsPluginSettings(appName);
        }
    }
}
