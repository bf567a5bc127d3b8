/*
 * Read-only values the processing uses: the extensions accepted for preset files and packs, the
 * extensions of a preset and a preset group, and two background colours.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.Interfaces.Settings
{
    /// <summary>
    /// Colours and file extensions the processing works with.
    /// </summary>
    public interface IProcessingSettings
    {
        List<string> SupportedPresetFileExtensions { get; }

        List<string> SupportedPresetPackExtentsions { get; }

        Color HistogramBackground { get; }

        Color CurvesBackground { get; }

        string PresetFileExtension { get; }

        string PresetGroupFileExtension { get; }
    }
}
