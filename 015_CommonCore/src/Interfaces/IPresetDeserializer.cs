using Common.Core.Interfaces.Filters;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Reads presets from plists.
    /// </summary>
    public interface IPresetDeserializer
    {
        IFiltersGroupDTO GetPreset(DictionaryNode rootNode, string path, string presetName, int idGroup);
    }
}
