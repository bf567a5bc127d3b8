/*
 * Declares the queries about the plug-in start: which hosts are listed and enabled, which one
 * started the program, and whether the start is silent or comes from an external editor.
 */
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    public interface IPluginHelper
    {
        List<PluginEnum> Plugins { get; }

        bool IsExternalEditor { get; }

        bool IsSilentStart { get; }

        PluginEnum CurrentPlugin { get; }

        bool IsPluginMode { get; }

        void HandleSilentStartup(IPathsProvider pathProvider);

        bool CheckForAllowRotation();

        bool IsPhotoshopPlugin();

        string GetPluginIdArgument(PluginEnum plugin);

        bool IsPluginEnabled(PluginEnum plugin);
    }
}
