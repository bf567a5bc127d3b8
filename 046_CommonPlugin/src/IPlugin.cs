using System.Collections.Generic;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    /// <summary>
    /// A host application's plug-in: its files installed into the host, and the start from it.
    /// </summary>
    public interface IPlugin
    {
        PluginEnum Id { get; }

        string DisplayName { get; set; }

        bool IsCanCrop { get; set; }

        bool CanInstall();

        bool CanUpdate();

        bool Initialize(IEnumerable<string> args);

        string GetResultPath(List<string> args);

        void SetApplicationPath(string fileName);

        void ImportImage(string fullFilePath);

        void Install();

        bool IsInstalled();

        void Uninstall();

        bool IsHostAppRegistered();
    }
}
