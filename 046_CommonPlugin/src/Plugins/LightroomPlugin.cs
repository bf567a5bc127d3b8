/*
 * Installs a script plugin folder and external-editor preset files under the user's data folder,
 * and exchanges file paths with the host through command-line arguments. Install and the update
 * hash check both pass every shipped file through ReplacePlaceholders, so installed content is
 * compared after substitution. A machine registry key or a saved host executable path shows the
 * host is present. ImportImage writes into a file whose path arrives Base64 encoded when the
 * process starts in plugin mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Plugin.Enums;
using Common.Plugin.Helpers;
using Common.Settings;
using Microsoft.Win32;
using Unity;

namespace Common.Plugin.Plugins
{
  internal class LightroomPlugin : BasePlugin
  {
    private string _appPath;
    private string _presetPath;
    private string _targetPluginPath;
    private string _targetExternalEditorsPresetsPath;
    private string _importPathContainer;
    /// <summary>
    /// Null when neither registry location holds the target subkey; IsHostAppRegistered tests only
    /// this.
    /// </summary>
    private RegistryKey _targetRegistry;

    /// <summary>
    /// The roaming user application-data folder, under which both install targets are built.
    /// </summary>
    private string _appData
    {
      get
      {
        return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      }
    }

    private string _sourcePluginPath
    {
      get
      {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData/PluginScripts");
      }
    }

    private string _sourceExternalEditorsPresets
    {
      get
      {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData/ExternalEditorsPresets");
      }
    }

    public LightroomPlugin()
      : base(PluginEnum.Lightroom, "Adobe", "Adobe Lightroom Classic CC", true)
    {
      InitializePath();
    }

    public override void SetApplicationPath(string fileName)
    {
      CommonSettings.Instance.LightroomPath = fileName;
    }

    protected override List<string> GetCurrentPluginFilesHashes()
    {
      List<string> stringList = new List<string>();
      IPathsProvider iocPathsProvider = IOContainer.Instance.Resolve<IPathsProvider>();
      // Scratch folder under the app settings folder. Leftovers from an earlier run are removed
      // first, and a folder that cannot be deleted is reused.
      string tempFolder = Path.Combine(iocPathsProvider.GetAppSettingsFolder(), "tmp");
      if (Directory.Exists(tempFolder))
      {
        try
        {
          Directory.Delete(tempFolder, true);
        }
        catch (IOException)
        {
        }
      }
      Directory.CreateDirectory(tempFolder);
      foreach (string directory in Directory.GetDirectories(_sourcePluginPath, "*", SearchOption.AllDirectories))
      {
        // Swapping the source prefix for the temp folder mirrors the tree, so <source>/a/b becomes
        // <tmp>/a/b.
        string tempDirectory = directory.Replace(_sourcePluginPath, tempFolder);
        if (!Directory.Exists(tempDirectory))
          Directory.CreateDirectory(tempDirectory);
      }
      foreach (string sourceFile in Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories))
      {
        string tempFile = sourceFile.Replace(_sourcePluginPath, tempFolder);
        // ReplacePlaceholders writes a new GUID each time, so a template containing <GUID> would
        // never hash as its installed file: the shipped scripts hold none.
        ReplacePlaceholders(sourceFile, tempFile);
        // Each rendered file is hashed and then deleted; CanUpdate only tests membership, so the
        // order of the hashes does not matter.
        string fileHash = EncodingHelper.GetFileHash(tempFile);
        stringList.Add(fileHash);
        File.Delete(tempFile);
      }
      Directory.Delete(tempFolder, true);
      return stringList;
    }

    protected override List<string> GetInstalledPluginFilesHashes()
    {
      List<string> stringList = new List<string>();
      if (!IsInstalled())
        return stringList;
      // Hashes every file under the installed folder, including ones not shipped, and each such
      // file makes CanUpdate report an update.
      foreach (string file in Directory.GetFiles(_targetPluginPath, "*.*", SearchOption.AllDirectories))
      {
        string fileHash = EncodingHelper.GetFileHash(file);
        stringList.Add(fileHash);
      }
      return stringList;
    }

    public override bool CanInstall()
    {
      // A saved host executable that still exists is enough, even when the plugin is disabled or
      // the registry key is missing.
      if (!string.IsNullOrEmpty(GetSavedApplicationPath()) && File.Exists(GetSavedApplicationPath()))
        return true;
      return base.CanInstall();
    }

    public override bool IsHostAppRegistered()
    {
      return _targetRegistry != null;
    }

    public override void ImportImage(string path)
    {
      // Without -MPImportResPath at startup there is no container file, so the path is dropped.
      if (string.IsNullOrEmpty(_importPathContainer))
        return;
      File.WriteAllText(_importPathContainer, path);
    }

    public override bool IsInstalled()
    {
      // Only the plugin folder's presence counts; the preset files are not checked.
      return Directory.Exists(_targetPluginPath);
    }

    public override bool Initialize(IEnumerable<string> args)
    {
      return base.Initialize(args);
    }

    public override void Install()
    {
      SafeCreateDirectory(_targetPluginPath);
      foreach (string directory in Directory.GetDirectories(_sourcePluginPath, "*", SearchOption.AllDirectories))
      {
        SafeCreateDirectory(directory.Replace(_sourcePluginPath, _targetPluginPath));
      }
      foreach (string sourceFile in Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories))
      {
        // Failures are caught per file inside ReplacePlaceholders, so one unwritable file does not
        // stop the rest.
        ReplacePlaceholders(sourceFile, sourceFile.Replace(_sourcePluginPath, _targetPluginPath));
      }
      SafeCreateDirectory(_targetExternalEditorsPresetsPath);
      foreach (string sourceFile in Directory.GetFiles(_sourceExternalEditorsPresets, "*.lrtemplate", SearchOption.AllDirectories))
      {
        string targetFile = sourceFile.Replace(_sourceExternalEditorsPresets, _targetExternalEditorsPresetsPath);
        // Presets get the app-name prefix, which DeleteExternalEditorsPresets later uses to tell
        // them apart from the user's own presets.
        ReplacePlaceholders(sourceFile, ExternalEditorPresetsHelper.AddPrefixToTargetPresetFile(targetFile));
      }
    }

    public override void Uninstall()
    {
      try
      {
        // If removing the folder throws, preset removal is skipped; either failure is only logged.
        Directory.Delete(_targetPluginPath, true);
        DeleteExternalEditorsPresets();
      }
      catch (Exception ex)
      {
        Log.Warning(ex);
      }
    }

    private void DeleteExternalEditorsPresets()
    {
            // Expected names: Edit.lrtemplate becomes "My App_Edit.lrtemplate" for app "My App".
            var sourceExternalEditorsPresetFiles = Directory.GetFiles(_sourceExternalEditorsPresets,
                "*.lrtemplate", SearchOption.AllDirectories).Select(ExternalEditorPresetsHelper.GetFileNameWithPrefix);
      // Deletes only top-level files whose names match a shipped, prefixed preset; other presets
      // remain.
      foreach (string file in Directory.GetFiles(_targetExternalEditorsPresetsPath).
        Where(x => sourceExternalEditorsPresetFiles.Contains(Path.GetFileName(x))))
      {
        File.Delete(file);
      }
    }

    protected override string GetSavedApplicationPath()
    {
      return CommonSettings.Instance.LightroomPath;
    }

    public override string GetResultPath(List<string> args)
    {
      if (!args.Contains("-MPResPath"))
        return string.Empty;

      int index = args.IndexOf("-MPResPath");
      // The argument after the flag is Base64 text, decoded as UTF-8.
      return EncodingHelper.Base64ToUtf8(args.ElementAt(index + 1));
    }

    protected override void OnPluginDetected(IEnumerable<string> args)
    {
      base.OnPluginDetected(args);
      SetImportPathContainer(args);
    }

    protected override void InitHostAppRegistrationInfo()
    {
      // Looks under HKEY_LOCAL_MACHINE Software\<manufacturer> first, then
      // Software\Policies\<manufacturer>, and then opens the target-name subkey; any missing level
      // yields null.
      var software = Registry.LocalMachine?.OpenSubKey("Software");
      RegistryKey registryKey = software?.OpenSubKey(_targetManufacter);
      if (registryKey == null)
        registryKey = software?.OpenSubKey("Policies")?.OpenSubKey(_targetManufacter);

      _targetRegistry = registryKey?.OpenSubKey(_targetName);
    }

    private void InitializePath()
    {
      // Spaces and dots are removed, so "My App 2.0" gives "MyApp20" and the folder
      // "MyApp20Export.lrplugin".
      string spacelessAppName = _appName.Replace(" ", "").Replace(".", "");
      string path = $"{spacelessAppName}Export.lrplugin";
      _targetPluginPath = _appData + "/Adobe/Lightroom/Modules/" + path;
      _targetExternalEditorsPresetsPath = _appData + "/Adobe/Lightroom/External Editor Presets/";
            // Each backslash is doubled, so C:\X\a.exe becomes C:\\X\\a.exe in the text
            // substituted for <pluginPath>.
            _appPath = Application.ExecutablePath.Replace("\\", "\\\\");
      _presetPath = Path.Combine(_appData, _appName, "presets.xml");
    }

    private void SetImportPathContainer(IEnumerable<string> args)
    {
      if (!args.Contains("-MPImportResPath"))
        return;
      var index = args.ToList().IndexOf("-MPImportResPath");
      string s = args.ElementAt(index + 1);
            _importPathContainer = EncodingHelper.Base64ToUtf8(s);
    }

    private void SafeCreateDirectory(string path)
    {
      // Unauthorized access triggers the administrator restart prompt; other errors are logged and
      // Install carries on.
      if (Directory.Exists(path))
        return;
      try
      {
        Directory.CreateDirectory(path);
      }
      catch (UnauthorizedAccessException)
      {
        AskAdminPermission();
      }
      catch (Exception ex)
      {
        Log.Warning(ex);
      }
    }

    private void ReplacePlaceholders(string sourceFile, string targetFile)
    {
      string s = File.ReadAllText(sourceFile);
      // An empty source file produces no target file at all.
      if (string.IsNullOrEmpty(s))
        return;
      string spacelessAppName = _appName.Replace(" ", "").Replace(".", "");
      // Replaces <appName> with the app name, <pluginPath> with the escaped executable path and
      // <spacelessAppName> with a value such as "MyApp20". Every <GUID> in one file gets the same
      // new GUID from a single call.
      string text = s.Replace("<appName>", _appName).Replace("<pluginPath>", _appPath)
        .Replace("<spacelessAppName>", spacelessAppName).Replace("<GUID>", Guid.NewGuid().ToString());
      try
      {
        File.WriteAllText(targetFile, text);
      }
      catch (UnauthorizedAccessException)
      {
        AskAdminPermission();
      }
      catch (Exception ex)
      {
        Log.Warning(ex);
      }
    }
  }
}
