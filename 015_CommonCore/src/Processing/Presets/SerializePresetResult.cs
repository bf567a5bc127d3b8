using PListNet.Nodes;

namespace Common.Core.Processing.Presets
{
    /// <summary>
    /// Result of serializing a preset.
    /// </summary>
    public class SerializePresetResult
    {
        /// <summary>
        /// create
        /// </summary>
        /// <param name="preset">preset.</param>
        /// <param name="hasResources">resources.</param>
        public SerializePresetResult(DictionaryNode preset, bool hasResources)
        {
            // Holds the serialized node together with a flag telling callers whether linked
            // resource files must be handled.
            HasResources = hasResources;
            Preset = preset;
        }

        /// <summary>
        /// Gets the serialized preset node.
        /// </summary>
        public DictionaryNode Preset { get; }

        /// <summary>
        /// Gets a value indicating whether the preset has resources.
        /// </summary>
        public bool HasResources { get; }
    }
}
