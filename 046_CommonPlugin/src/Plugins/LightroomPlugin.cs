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
  /// <summary>
  /// Installs a Lightroom module folder plus external-editor presets, both produced from templates
  /// with placeholders filled in.
  /// </summary>
  internal class LightroomPlugin : BasePlugin
  {
    private string _appPath;
    private string _presetPath;
    private string _targetPluginPath;
    private string _targetExternalEditorsPresetsPath;
    private string _importPathContainer;
    private RegistryKey _targetRegistry;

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

    /// <summary>
    /// Each source file is rendered into a temporary copy and hashed, because the installed files
    /// hold substituted text and hashing the raw templates would never match.
    /// </summary>
    protected override List<string> GetCurrentPluginFilesHashes()
    {
      List<string> stringList = new List<string>();
      IPathsProvider iocPathsProvider = IOContainer.Instance.Resolve<IPathsProvider>();
      string path1 = Path.Combine(iocPathsProvider.GetAppSettingsFolder(), "tmp");
      if (Directory.Exists(path1))
      {
        try
        {
          // A leftover temp folder that can't be deleted is ignored; CreateDirectory below still
          // succeeds if the folder remains.
          Directory.Delete(path1, true);
        }
        catch (IOException)
        {
        }
      }
      Directory.CreateDirectory(path1);
      foreach (string directory in Directory.GetDirectories(_sourcePluginPath, "*", SearchOption.AllDirectories))
      {
        string path2 = directory.Replace(_sourcePluginPath, path1);
        if (!Directory.Exists(path2))
          Directory.CreateDirectory(path2);
      }
      foreach (string file1 in Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories))
      {
        string file2 = file1.Replace(_sourcePluginPath, path1);
        // ReplacePlaceholders writes a new GUID each time, so a template containing <GUID> would
        // never hash as its installed file: the shipped scripts hold none.
        ReplacePlaceholders(file1, file2);
        string fileHash = EncodingHelper.GetFileHash(file2);
        stringList.Add(fileHash);
        File.Delete(file2);
      }
      Directory.Delete(path1, true);
      return stringList;
    }

    protected override List<string> GetInstalledPluginFilesHashes()
    {
      List<string> stringList = new List<string>();
      if (!IsInstalled())
        return stringList;
      foreach (string file in Directory.GetFiles(_targetPluginPath, "*.*", SearchOption.AllDirectories))
      {
        string fileHash = EncodingHelper.GetFileHash(file);
        stringList.Add(fileHash);
      }
      return stringList;
    }

    public override bool CanInstall()
    {
      // A saved host executable that still exists allows install even when the registry key is
      // absent.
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
      // Without -MPImportResPath on the command line there is no container file, and the import is
      // silently skipped.
      if (string.IsNullOrEmpty(_importPathContainer))
        return;
      File.WriteAllText(_importPathContainer, path);
    }

    public override bool IsInstalled()
    {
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
        string str = directory.Replace(_sourcePluginPath, _targetPluginPath);
        SafeCreateDirectory(str);
      }
      foreach (string file1 in Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories))
      {
        string file2 = file1.Replace(_sourcePluginPath, _targetPluginPath);
        ReplacePlaceholders(file1, file2);
      }
      SafeCreateDirectory(_targetExternalEditorsPresetsPath);
      foreach (string file1 in Directory.GetFiles(_sourceExternalEditorsPresets, "*.lrtemplate", SearchOption.AllDirectories))
      {
        string file2 = file1.Replace(_sourceExternalEditorsPresets, _targetExternalEditorsPresetsPath);
        // Preset files get the app-name prefix so uninstall can find and delete only this app's
        // presets among the user's others.
        ReplacePlaceholders(file1, ExternalEditorPresetsHelper.AddPrefixToTargetPresetFile(file2));
      }
    }

    public override void Uninstall()
    {
      try
      {
        // If deleting the module folder throws, the presets are left in place because the same try
        // block is exited.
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
            var sourceExternalEditorsPresetFiles = Directory.GetFiles(_sourceExternalEditorsPresets,
                "*.lrtemplate", SearchOption.AllDirectories).Select(ExternalEditorPresetsHelper.GetFileNameWithPrefix);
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
      // The value after -MPResPath is Base64 UTF-8 text; a flag given as the last argument makes
      // ElementAt throw.
      if (!args.Contains("-MPResPath"))
        return string.Empty;

      int count = args.IndexOf("-MPResPath");
      return EncodingHelper.Base64ToUtf8(args.ElementAt(count + 1));
    }

    protected override void OnPluginDetected(IEnumerable<string> args)
    {
      base.OnPluginDetected(args);
      SetImportPathContainer(args);
    }

    protected override void InitHostAppRegistrationInfo()
    {
      RegistryKey localMachine1 = Registry.LocalMachine;
      var localMachine = localMachine1?.OpenSubKey("Software");
      RegistryKey registryKey = localMachine?.OpenSubKey(_targetManufacter);
      if (registryKey == null)
        registryKey = localMachine?.OpenSubKey("Policies")?.OpenSubKey(_targetManufacter);
      RegistryKey registryKey1 = registryKey;

      _targetRegistry = registryKey1?.OpenSubKey(_targetName);
    }

    private void InitializePath()
    {
      string str1 = _appName.Replace(" ", "");
      string str2 = str1.Replace(".", "");
      // For example, app name "My App 2.0" gives folder "MyApp20Export.lrplugin".
      string path = $"{str2}Export.lrplugin";
      _targetPluginPath = _appData + "/Adobe/Lightroom/Modules/" + path;
      _targetExternalEditorsPresetsPath = _appData + "/Adobe/Lightroom/External Editor Presets/";
            // Backslashes are doubled because the path is inserted into script text, where a
            // single backslash would act as an escape.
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
      // An empty template is never written, so its target file is not created and does not count
      // as installed.
      if (string.IsNullOrEmpty(s))
        return;
      string str1 = s.Replace("<appName>", _appName);
      string str2 = _appPath;
      string str3 = str1.Replace("<pluginPath>", str2);
      string str4 = _appName.Replace(" ", "");
      string str5 = str4.Replace(".", "");
      // <pluginPath> receives the escaped executable path, not a plugin folder.
      string str6 = str3.Replace("<spacelessAppName>", str5).Replace("<GUID>", Guid.NewGuid().ToString());
      try
      {
        File.WriteAllText(targetFile, str6);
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
