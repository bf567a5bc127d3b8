/*
 * Settings for one host variant, which pass its own target name and application key constants to
 * PsPluginSettingsBase.
 */
using Common.Settings;

namespace Common.Plugin.Models
{
  public class PsElementsPluginSettings : PsPluginSettingsBase
  {
    private const string _targetAppName = "Photoshop Elements";
    private const string _appKey = "Elements";

    public PsElementsPluginSettings(string appName)
      : base(appName, _targetAppName, _appKey)
    {
    }
  }
}
