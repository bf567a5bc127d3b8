/*
 * Settings for one processing mode: histogram and curves background colours, the primary preset
 * and preset-group file extensions, and lists of supported extensions that start with the
 * primaries. The three constructors cover a mode with one extension of each kind, one with extra
 * accepted extensions, and one with none.
 */
using System.Collections.Generic;
using System.Drawing;

using Common.Core.Interfaces.Settings;

namespace Common.Core.DataModels
{
    public class ProcessingSettings : IProcessingSettings
    {
        public ProcessingSettings(Color histogramBackground, string presetFileExtension, string presetGroupFileExtension, Color? curvesBackground = null)
        {
            // Both extensions must be non-null and non-empty; otherwise a plain System.Exception
            // is thrown with a message naming the missing one.
            if (string.IsNullOrEmpty(presetFileExtension))
            {
                throw new System.Exception("PresetFileExtension is null");
            }
            if (string.IsNullOrEmpty(presetGroupFileExtension))
            {
                throw new System.Exception("PresetGroupFileExtension is null");
            }
            HistogramBackground = histogramBackground;
            // Curves fall back to the histogram colour when no curves colour is given.
            CurvesBackground = curvesBackground ?? histogramBackground;
            PresetFileExtension = presetFileExtension;
            PresetGroupFileExtension = presetGroupFileExtension;
            SupportedPresetFileExtensions = new List<string> { presetFileExtension };
            SupportedPresetPackExtentsions = new List<string> { presetGroupFileExtension };
        }

        public ProcessingSettings(Color histogramBackground, string presetFileExtension,
            string presetGroupFileExtension, string[] additionalPresetFileExtensions, string[] additionalPresetPackExtensions,
            Color? curvesBackground = null)
            : this(histogramBackground, presetFileExtension, presetGroupFileExtension, curvesBackground)
        {
            // Extras are appended after the primary extension, and duplicates are not removed.
            this.SupportedPresetFileExtensions.AddRange(additionalPresetFileExtensions);
            this.SupportedPresetPackExtentsions.AddRange(additionalPresetPackExtensions);
        }

        /// <summary>
        /// For a processing that writes no preset files, such as erase or clone and stamp.
        /// </summary>
        public ProcessingSettings(Color histogramBackground)
        {
            // Here PresetFileExtension and PresetGroupFileExtension stay null and both supported
            // lists start empty.
            HistogramBackground = histogramBackground;
            CurvesBackground = histogramBackground;
            SupportedPresetFileExtensions = new List<string>();
            SupportedPresetPackExtentsions = new List<string>();
        }

        /// <summary>
        /// The list references are read-only, but callers can still change their contents.
        /// </summary>
        public List<string> SupportedPresetFileExtensions { get; }

        public List<string> SupportedPresetPackExtentsions { get; }

        public Color HistogramBackground { get; }

        public Color CurvesBackground { get; }

        public string PresetFileExtension { get; }

        public string PresetGroupFileExtension { get; }
    }
}
