/*
 * Installs a single filter plugin file by copying it from the application folder into every plugin
 * folder the model reports for the saved host path. DetectPluginFile picks the source file once,
 * and InitTargetPathes rebuilds the destination list whenever the host path changes. Installed
 * state, installability and update checks all come from that destination list and the source
 * file's hash.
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
  internal class PhotoshopPlugin : BasePlugin
  {
    private readonly PhotoshopPluginModel _psPluginModel;
    private string _pluginFile;
    private string _sourcePath;
    /// <summary>
    /// One entry per plugin folder, each ending in the source file's name; it stays empty when no
    /// plugin file was found.
    /// </summary>
    protected List<string> _targetPathes;

    internal List<string> PluginsPathes { get; private set; }

    public PhotoshopPlugin()
      : base(PluginEnum.Photoshop, "Adobe", "Adobe Photoshop", false)
    {
      _psPluginModel = new PhotoshopPluginModel();
      _psPluginModel.Init(ApplicationHelper.Instance.AppInfo.AppName);
      _targetPathes = new List<string>();
      DetectPluginFile();
      // Must follow DetectPluginFile, because target paths need the file name. If the base
      // constructor's Init called SetApplicationPath, _pluginFile was still null then, so nothing
      // was built.
      InitTargetPathes();
    }

    public override void SetApplicationPath(string fileName)
    {
      CommonSettings.Instance.PhotoshopPath = fileName;
      // Recomputed because the plugin folders depend on the saved host path.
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
      foreach (string file in _targetPathes.Where(File.Exists))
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
      // Unlike the base check, this only asks whether any destination was computed; plugin
      // enablement is not consulted.
      return _targetPathes.Count > 0;
    }

    public override bool IsHostAppRegistered()
    {
      return _psPluginModel.IsHostAppRegistered();
    }

    public override bool IsInstalled()
    {
      // An empty list counts as not installed, and every copy must exist.
      return _targetPathes.Count > 0 && _targetPathes.All(File.Exists);
    }

    public override void Install()
    {
      if (!File.Exists(_sourcePath) || _targetPathes.Count == 0)
        return;
      try
      {
        // The registry entry is written before copying; an access failure there also prompts for
        // administrator rights, and no file is copied.
        RegistryHelper.CheckSydalinRegKey();
        foreach (string targetPath in _targetPathes)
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
        // A failing delete stops the loop and leaves the later copies in place.
        foreach (string targetPath in _targetPathes)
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
      // The argument after the plugin marker is the source image. For example, "C:\a\photo.tif"
      // with app name "My App" gives "C:\a\photo_MyApp-edit.tif"; only the file name is changed.
      int index = args.IndexOf(_targetName);
      string imagePath = args[index + 1];
      string withoutExtension = Path.GetFileNameWithoutExtension(imagePath);
      string spacelessAppName = _appName.Replace(" ", "").Replace(".", "");
      string editedName = $"{withoutExtension}_{spacelessAppName}-edit";
      return Path.Combine(Path.GetDirectoryName(imagePath), Path.GetFileName(imagePath).Replace(withoutExtension, editedName));
    }

    protected override void OnPluginDetected(IEnumerable<string> args)
    {
      base.OnPluginDetected(args);
    }
    protected override string GetSavedApplicationPath()
    {
      return CommonSettings.Instance.PhotoshopPath;
    }

    private void InitTargetPathes()
    {
      if (string.IsNullOrEmpty(_pluginFile))
        return;
      string savedApplicationPath = GetSavedApplicationPath();
      PluginsPathes = _psPluginModel.GetPathsToInstallPlugins(savedApplicationPath);
      // Cleared first so a changed host path replaces the destinations instead of adding to them.
      _targetPathes.Clear();
      foreach (string path1 in PluginsPathes)
      {
        string path = Path.Combine(path1, _pluginFile);
        _targetPathes.Add(path);
      }
    }

    private void DetectPluginFile()
    {
      // Searches the application folder and all subfolders for .8bf files and takes the first
      // whose full path contains the app name with spaces removed, so "My App" matches
      // ...\MyApp.8bf. Dots are kept here, unlike spacelessAppName elsewhere.
      string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.8bf", SearchOption.AllDirectories);
      string appName = ApplicationHelper.Instance.AppInfo.AppName.Replace(" ", "");
            string str = files?.FirstOrDefault(x => x.Contains(appName));
      if (str == null)
        return;
      _pluginFile = Path.GetFileName(str);
      _sourcePath = str;
    }
  }
}
