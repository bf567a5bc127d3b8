/*
 * Turns each preset into a dictionary of name, group name and uuid and collects them under a
 * "Presets" key. The list is saved as an XML property list in the application settings folder,
 * replacing any earlier file. Write errors are logged as warnings and not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Writes the list of presets the editor plugins offer: each preset's name, group and uuid,
    /// the uuid being what a plugin passes back to open the image with that preset.
    /// </summary>
    public class SerializePresetForPlugin
    {
        private const string PluginPresetsFileName = "PluginPresets.plist";

        private readonly IPathsProvider _pathsProvider;

        public SerializePresetForPlugin(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public void Serialize(IEnumerable<IFiltersGroupDTO> presets, IGroupPresetNamesCollection groups)
        {
            var list = new ArrayNode();
            foreach (var preset in presets)
            {
                // Missing values become empty strings, and a group id with no matching group gives
                // an empty group name, so every entry has all three keys.
                list.Add(new DictionaryNode
                {
                    { "Name", new StringNode(preset.Name ?? string.Empty) },
                    { "Group", new StringNode(groups.GetGroupPreset(preset.IdGroup)?.Name ?? string.Empty) },
                    { "Uuid", new StringNode(preset.Uuid ?? string.Empty) }
                });
            }

            try
            {
                var folder = _pathsProvider.GetAppSettingsFolder();
                // Creates the settings folder first if it does not exist yet.
                Directory.CreateDirectory(folder);
                using (var stream = File.Create(Path.Combine(folder, PluginPresetsFileName)))
                {
                    PList.Save(new DictionaryNode { { "Presets", list } }, stream, PListFormat.Xml);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }
    }
}
