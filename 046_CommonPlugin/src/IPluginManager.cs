/*
 * Declares the plug-in manager. It has start state properties, an Initialize that takes the raw
 * argument array, and install and update checks. It also covers the extra host filters, listed in
 * three groups and applied to a TIFF frame, with helpers that read and write TIFF frames.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Common.Plugin
{
    public interface IPluginManager
    {
        bool IsPluginMode { get; }

        bool IsSmartObjectMode { get; }

        string ResultPath { get; }

        string PresetUuid { get; }

        string OriginalImagePath { get; }

        string OriginalImageName { get; }

        string SmartObjectDocumentPath { get; }

        bool DisplayDialog { get; }

        /// <summary>
        /// Subscribers receive the new state as the event's bool argument.
        /// </summary>
        event EventHandler<bool> PluginStateChanged;

        void ImportImage(string path);

        void ShowInstallWindow();

        void Initialize(string[] arguments);

        IEnumerable<IPlugin> GetPluginCollection();

        bool IsCanCrop();

        void CheckPluginsUpdate();

        List<string> GetExtraPsPluginsPrimary();

        List<string> GetExtraPsPluginsSecondary();

        List<string> GetExtraPsPluginsRecent();

        bool HandleNotInstalledPrimaryPlugin(string pluginTitle);

        BitmapFrame ApplyExtraPsPlugin(BitmapFrame imageTiff, string resultPath, string pluginTitle, string pluginPath);

        BitmapFrame GetTiffBitmapFrame(string path);

        void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path);
    }
}
