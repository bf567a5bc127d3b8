/*
 * Prefixes preset file names with the application name and leaves any directory part of the path
 * unchanged.
 */
using System.IO;
using Common.Infrastructure.Logics;

namespace Common.Plugin.Helpers
{
  internal static class ExternalEditorPresetsHelper
  {
    private const string NameWithPrefixTemplate = "{0}_{1}";
    /// <summary>
    /// Read on every call, so it follows the current AppInfo.AppName.
    /// </summary>
    private static string _prefix => ApplicationHelper.Instance.AppInfo.AppName;

    public static string AddPrefixToTargetPresetFile(string targetFilePath)
    {
      // Only the file name gets the prefix; the folders stay as they are.
      return Path.Combine(Path.GetDirectoryName(targetFilePath), GetFileNameWithPrefix(targetFilePath));
    }

    /// <summary>
    /// Drops the directory, so "C:\src\Edit.lrtemplate" with app name "My App" gives "My
    /// App_Edit.lrtemplate".
    /// </summary>
    public static string GetFileNameWithPrefix(string sourceFilePath)
    {
      var withNameOnlyExtension = Path.GetFileName(sourceFilePath);
      return string.Format(NameWithPrefixTemplate, _prefix, withNameOnlyExtension);
    }
  }
}
