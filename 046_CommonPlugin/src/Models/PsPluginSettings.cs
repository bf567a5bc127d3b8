/*
 * Settings variant that passes its own target name and application key to PsPluginSettingsBase.
 */
namespace Common.Plugin.Models
{
  public class PsPluginSettings : PsPluginSettingsBase
  {
    private const string _targetAppName = "Photoshop";
    private const string _appKey = "CC";

    public PsPluginSettings(string appName) : base(appName, _targetAppName, _appKey)
    {
    }
  }
}
