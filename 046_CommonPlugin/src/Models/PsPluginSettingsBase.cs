/*
 * Holds the fixed names that the host-plugin settings share: registry subkeys, plugin folder paths
 * relative to a host install, and file masks for plugin and shortcut files. Subclasses supply the
 * target application name and an application key. This application's own name is passed in and
 * exposed under two property names.
 */
namespace Common.Plugin.Models
{
  public abstract class PsPluginSettingsBase
  {
    internal const string SourceNameAuroraPluginApp = "Aurora HDR 2019";
    internal const string SourceNamePhotolemur3PluginApp = "Photolemur 3";
    internal const string SourceNameSubKey = "ApplicationPath";
    internal const string SourceAuroraPluginTitle = SourceNameAuroraPluginApp;
    internal const string SourcePhotolemur3PluginTitle = SourceNamePhotolemur3PluginApp;
    internal const string TargetManufacter = "Adobe";
    internal const string TargetApplicationSubKey = "ApplicationPath";
    internal const string TargetPluginSubKey = "PluginPath";
    internal const string PluginInnerPath = "Required/Plug-ins/Filters/";
    internal const string PluginInnerPathOld = "Plug-ins/Filters/";
    internal const string PluginInstalledInnerPath = "Plug-ins";
    internal const string PluginInstalledInnerPathCc = "Common Files/Adobe/Plug-Ins/";
    internal const string ShortcutExtentionMask = "*.lnk";
    internal const string ExtentionMask = "*.8bf";
    /// <summary>
    /// Dotted extension; ExtentionMask holds the same extension in search-pattern form.
    /// </summary>
    public const string Extention = ".8bf";

    protected readonly string _appName;
    protected readonly string _targetName;
    protected readonly string _ccAppKey;

    /// <summary>
    /// A mutable instance field, unlike the constants above, so each instance may change it.
    /// </summary>
    internal string SourceManufacturer = "Evderia";

    protected PsPluginSettingsBase(string appName, string targetName, string ccAppKey)
    {
      _appName = appName;
      _targetName = targetName;
      _ccAppKey = ccAppKey;
    }

    internal string CCAppKey
    {
      get { return _ccAppKey; }
    }

    internal string TargetName => _targetName;

    internal string SourceNameSydalinPluginApp
    {
      get { return _appName; }
    }

    internal string SourceSydalinPluginTitle
    {
      get { return _appName; }
    }
  }
}
