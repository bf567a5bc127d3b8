/*
 * Declares one call that writes a filters group as a preset, with a priority, under a user
 * directory.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Processing.Presets;

namespace Common.Core.Interfaces.Presets
{
    /// <summary>
    /// Writes presets to plists.
    /// </summary>
    public interface IPresetSerializer
    {
        SerializePresetResult Serialize(IFiltersGroupDTO preset, int priority, string pathToUserDirectory);
    }
}
