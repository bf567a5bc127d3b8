using PListNet.Nodes;

namespace Common.Core.Interfaces.Presets
{
    /// <summary>
    /// Reads preset files.
    /// </summary>
    public interface IPresetLoader
    {
        DictionaryNode LoadPreset(string pathToPreset);
    }
}
