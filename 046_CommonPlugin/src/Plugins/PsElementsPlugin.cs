/*
 * Installs the filter plugin file for the host that PsElementsPluginModel describes; the model is
 * held as a PhotoshopPluginModel and lists plugin folders for the host path saved in settings. The
 * source file is found once at construction, and destination paths are rebuilt on each
 * SetApplicationPath. Installed and update state are judged from those destinations. Install also
 * refreshes the application path entry in the registry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Enums;
using Common.Plugin.Helpers;
using Common.Plugin.Models;
using Common.Settings;

namespace Common.Plugin.Plugins
{
  internal class PsElementsPlugin : BasePlugin
  {
    protected List<string> _targetPaths;

    private readonly PhotoshopPluginModel _psPluginModel;
    private string _pluginFile;
    private string _sourcePath;

    internal List<string> PluginsPathes { get; private set; }
    /// <summary>
    /// Its name hides the settings class, which is why settings are reached through the fully
    /// qualified Common.Settings.CommonSettings.
    /// </summary>
    public object CommonSettings { get; private set; }

    public PsElementsPlugin()
      : base(PluginEnum.PsElements, "Adobe", "Adobe Photoshop Elements", false)
    {
      _psPluginModel = new PsElementsPluginModel();
      _psPluginModel.Init(ApplicationHelper.Instance.AppInfo.AppName);
      _targetPaths = new List<string>();
      DetectPluginFile();
      // Runs after DetectPluginFile so _pluginFile is known; during base construction it returned
      // early because _pluginFile was null.
      InitTargetPathes();
    }

    public override void SetApplicationPath(string fileName)
    {
      Common.Settings.CommonSettings.Instance.PsElementsPath = fileName;
      InitTargetPathes();
    }

    protected override List<string> GetCurrentPluginFilesHashes()
    {
      List<string> target = new List<string>();
      if (File.Exists(_sourcePath))
      {
        string fileHash = EncodingHelper.GetFileHash(_sourcePath);
        target.Add(fileHash);
      }
      return target;
    }

    protected override List<string> GetInstalledPluginFilesHashes()
    {
      List<string> target = new List<string>();
      if (!IsInstalled())
        return target;
      foreach (string file in _targetPaths.Where(File.Exists))
      {
        string fileHash = EncodingHelper.GetFileHash(file);
        target.Add(fileHash);
      }
      return target;
    }

    public override void ImportImage(string fullFilePath)
    {
    }

    public override bool Initialize(IEnumerable<string> args)
    {
      return base.Initialize(args);
    }

    public override bool CanInstall()
    {
      // Installable whenever at least one destination path was computed, regardless of enablement
      // or registration.
      return _targetPaths.Count > 0;
    }

    public override bool IsHostAppRegistered()
    {
      return _psPluginModel.IsHostAppRegistered();
    }

    public override bool IsInstalled()
    {
      // True only if the list is non-empty and every copy exists.
      return _targetPaths.Count > 0 && _targetPaths.All(File.Exists);
    }

    public override void Install()
    {
      if (!File.Exists(_sourcePath) || _targetPaths.Count == 0)
        return;
      try
      {
        // Runs before copying; an UnauthorizedAccessException from either step leads to the
        // administrator prompt and stops the remaining copies.
        RegistryHelper.CheckSydalinRegKey();
        foreach (string targetPath in _targetPaths)
          File.Copy(_sourcePath, targetPath, true);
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

    public override void Uninstall()
    {
      if (!IsInstalled())
        return;
      try
      {
        // Deletes the copies in order; the first exception ends the loop and is handled below.
        foreach (string targetPath in _targetPaths)
          File.Delete(targetPath);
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

    public override string GetResultPath(List<string> args)
    {
      // Takes the argument after the marker as the image and inserts a suffix into its file name,
      // so "D:\p\img.jpg" with app name "My App 2.0" becomes "D:\p\img_MyApp20-edit.jpg".
      int index = args.IndexOf(_targetName);
      string path = args[index + 1];
      string withoutExtension = Path.GetFileNameWithoutExtension(path);
      string spacelessAppName = _appName.Replace(" ", "").Replace(".", "");
      string editedName = $"{withoutExtension}_{spacelessAppName}-edit";
      return Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path).Replace(withoutExtension, editedName));
    }

    protected override void OnPluginDetected(IEnumerable<string> args)
    {
      base.OnPluginDetected(args);
    }
    protected override string GetSavedApplicationPath()
    {
      return Common.Settings.CommonSettings.Instance.PsElementsPath;
    }

    private void InitTargetPathes()
    {
      if (string.IsNullOrEmpty(_pluginFile))
        return;
      string savedApplicationPath = GetSavedApplicationPath();
      PluginsPathes = _psPluginModel.GetPathsToInstallPlugins(savedApplicationPath);
      // Clearing first makes the list reflect only the current host path.
      _targetPaths.Clear();
      foreach (string path1 in PluginsPathes)
      {
        string path = Path.Combine(path1, _pluginFile);
        _targetPaths.Add(path);
      }
    }

    private void DetectPluginFile()
    {
      string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.8bf", SearchOption.AllDirectories);
      string appName = ApplicationHelper.Instance.AppInfo.AppName.Replace(" ", "");
      // Takes the first .8bf below the application folder whose path contains the app name without
      // spaces. If there is none, source and targets stay unset and Install does nothing.
      string str = files?.FirstOrDefault(x => x.Contains(appName));
      if (str == null)
        return;
      _pluginFile = Path.GetFileName(str);
      _sourcePath = str;
    }
  }
}
