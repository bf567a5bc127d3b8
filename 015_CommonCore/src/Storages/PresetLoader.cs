using System.IO;
using Common.Core.Interfaces.Presets;
using PListNet.Nodes;

namespace Common.Core.Storages
{
    /// <summary>
    /// A tool for loading presets from the specified path.
    /// </summary>
    public class PresetLoader : IPresetLoader
    {
        #region Implementation of IPresetLoader

        /// <summary>
        /// Open preset loader from the specified path.
        /// </summary>
        /// <param name="pathToPreset">Путь к файлу пресета.</param>
        /// <returns>Обертка пресета.</returns>
        public DictionaryNode LoadPreset(string pathToPreset)
        {
            // The file is opened read-only and closed after parsing; a missing file throws
            // FileNotFoundException.
            using (var fs = File.Open(pathToPreset, FileMode.Open, FileAccess.Read))
            {
                // Returns null when the root node of the plist is not a dictionary.
                return PListNet.PList.Load(fs) as DictionaryNode;
            }
        }

        #endregion
    }
}
