/*
 * Records where the running executable lives, under a per-application key in the local machine
 * registry, and writes only when the stored value differs.
 */
using System;
using Common.Infrastructure.Logics;
using Microsoft.Win32;

namespace Common.Plugin.Helpers
{
  public static class RegistryHelper
  {
    private const string SydalinRegKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Evderia\\{0}";

    public static void CheckSydalinRegKey()
    {
      var regKeyValue = string.Format(SydalinRegKey, ApplicationHelper.Instance.AppInfo.AppName);
      string key = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + AppDomain.CurrentDomain.SetupInformation.ApplicationName;
      string storedPath = (string) Registry.GetValue(regKeyValue, "ApplicationPath", string.Empty);
      // Skipping an unchanged value avoids a write under HKEY_LOCAL_MACHINE, which may need
      // elevated rights.
      if (storedPath == key)
        return;
      Registry.SetValue(regKeyValue, "ApplicationPath", key);
    }
  }
}
