/*
 * Shared base for host-application plugins. It resolves the plugin's command-line marker, decides
 * whether the plugin can be installed or needs updating, and detects a launch from a host. The
 * constructor runs Init, which calls overridable members before any subclass constructor body has
 * run, so those overrides must cope with unset subclass fields. Subclasses supply install,
 * uninstall, registration and the two hash lists, and CanUpdate compares those lists to decide
 * whether reinstalling is due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Plugin.Enums;
using Microsoft.Win32;

namespace Common.Plugin.Plugins
{
  internal abstract class BasePlugin : IPlugin
  {
    private readonly PluginEnum _id;
    protected readonly string _targetName;
    protected readonly string _targetManufacter;
    protected readonly string _appName;

    protected bool _isPluginMode;

    public abstract string GetResultPath(List<string> args);
    public abstract void SetApplicationPath(string fileName);

    public abstract void ImportImage(string fullFilePath);

    public abstract void Install();
    public abstract bool IsInstalled();
    public abstract void Uninstall();
    public abstract bool IsHostAppRegistered();

    protected abstract string GetSavedApplicationPath();
    protected abstract List<string> GetCurrentPluginFilesHashes();
    protected abstract List<string> GetInstalledPluginFilesHashes();

    protected BasePlugin(
      PluginEnum id,
      string targetManufacter,
      string displayName,
      bool isCanCrop = true)
    {
      _id = id;
      // This is also the marker that Initialize looks for among the arguments.
      _targetName = PluginHelper.Instance.GetPluginIdArgument(_id);
      _targetManufacter = targetManufacter;
      DisplayName = displayName;
      IsCanCrop = isCanCrop;
      _appName = ApplicationHelper.Instance.AppInfo.AppName;
      // Comes last in the constructor because overrides called from Init read _targetName and
      // _targetManufacter.
      Init();
    }

    public PluginEnum Id => _id;

    public string DisplayName { get; set; }

    public bool IsCanCrop { get; set; }

    public virtual bool CanInstall()
    {
      return PluginHelper.Instance.IsPluginEnabled(Id) && IsHostAppRegistered();
    }

    public bool CanUpdate()
    {
      if (!PluginHelper.Instance.IsPluginEnabled(Id) || !IsInstalled())
        return false;

      List<string> pluginFilesHashes = GetCurrentPluginFilesHashes();
      List<string> forUpdatePluginFilesHashes = GetInstalledPluginFilesHashes();

      // True when any installed hash is absent from the freshly computed ones. For example, with
      // current {A,B} and installed {A,C}, C is missing, so an update is offered.
      return !forUpdatePluginFilesHashes.All(new Func<string, bool>(pluginFilesHashes.Contains));
    }

    public virtual bool Initialize(IEnumerable<string> args)
    {
      if (args.Contains(_targetName))
        OnPluginDetected(args);

      return _isPluginMode;
    }

    private void Init()
    {
      // A saved host path that no longer points at a file is reset to empty.
      if (!File.Exists(GetSavedApplicationPath()))
        SetApplicationPath(string.Empty);

      InitHostAppRegistrationInfo();
    }

    protected virtual void OnPluginDetected(IEnumerable<string> args)
    {
      _isPluginMode = true;
    }

    protected virtual void InitHostAppRegistrationInfo()
    {
    }

    protected void AskAdminPermission()
    {
      string text = string.Format("You need to run <AppName> as Administrator to install {0}. Application will restart and system may ask you Administrator password to perform this action.".Translate(), DisplayName);
      ApplicationHelper.Instance.AskAdminPermission(text);
    }
  }
}
