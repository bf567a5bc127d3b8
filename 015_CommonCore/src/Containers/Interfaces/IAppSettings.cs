/*
 * Declares the application settings that an implementation exposes as read-write properties, plus
 * one method that returns the preset file extension.
 */
using Common.Core.Interfaces.Settings;
using System;

namespace Common.Core.Containers.Interfaces
{
    /// <summary>
    /// Application-wide settings.
    /// </summary>
    public interface IAppSettings
    {
        /// <summary>
        /// Callers that omit withDot pass true.
        /// </summary>
        string GetPresetExtension(bool withDot = true);

        bool IsRawDevelopApplyInLoadImage { get; set; }

        bool IsRightPanelNavigationExtended { get; set; }

        bool IsClearPresetPreviews { get; set; }

        bool IsBackgroundSelectionDisabled { get; set; }

        IProcessingSettings ProcessingSettings { get; set; }

        Uri AppIconUri { get; set; }

        int DefaultPresetGroupId { get; set; }
    }
}
