using System.IO;
using Common.Infrastructure.Logics;

namespace Common.Plugin.Helpers
{
  /// <summary>
  /// Adds the prefix "{AppName}_" to preset file names, used both when installing and when matching
  /// files for deletion.
  /// </summary>
  internal static class ExternalEditorPresetsHelper
  {
    private const string NameWithPrefixTemplate = "{0}_{1}";
    private static string _prefix => ApplicationHelper.Instance.AppInfo.AppName;

    public static string AddPrefixToTargetPresetFile(string targetFilePath)
    {
      string withoutExtension = Path.GetFileNameWithoutExtension(targetFilePath);
      // Replace acts on the whole path, so a folder name that equals the file stem is prefixed
      // too.
      return targetFilePath.Replace(withoutExtension, string.Format(NameWithPrefixTemplate, _prefix, withoutExtension));
    }

    public static string GetFileNameWithPrefix(string sourceFilePath)
    {
      var withNameOnlyExtension = Path.GetFileName(sourceFilePath);
      // Install and uninstall must build the same name. For example, "Edit.lrtemplate" becomes "My
      // App_Edit.lrtemplate".
      return string.Format(NameWithPrefixTemplate, _prefix, withNameOnlyExtension);
    }
  }
}
