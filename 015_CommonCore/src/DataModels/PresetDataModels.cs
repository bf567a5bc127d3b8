/*
 * Plain carriers that move results and parameters between preset, LUT, mask and error-reporting
 * code. None of them hold logic beyond storing what the constructor or setters receive. The two
 * structs and MaskUpdateParameters are read-only after construction, while the other classes
 * expose setters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Read-only pair of a group id and an add outcome. A default value has id zero and the enum's
    /// zero value.
    /// </summary>
    public struct AddPresetGroupResult
    {
        public int GroupID { get; }

        public AddPresetsResultEnum AddPresetsResult { get; }

        public AddPresetGroupResult(int groupId, AddPresetsResultEnum addPresetsResult)
        {
            GroupID = groupId;
            AddPresetsResult = addPresetsResult;
        }
    }

    /// <summary>
    /// Every property has a public setter, so receivers can change the values after construction.
    /// </summary>
    public class PresetsGroupChangedParameters
    {
        public int SelectedGroupId { get; set; }
        public AddPresetsResultEnum AddPresetsResult { get; set; }
        public IEnumerable<GroupPreset> GroupPresets { get; set; }
        public string FilePath { get; set; }
        public PresetsGroupChangedParameters(int selectedGroupId, AddPresetsResultEnum addPresetsResult, IEnumerable<GroupPreset> groupPresets, string filePath)
        {
            SelectedGroupId = selectedGroupId;
            AddPresetsResult = addPresetsResult;
            GroupPresets = groupPresets;
            FilePath = filePath;
        }
    }

    /// <summary>
    /// Pairs a LUT file path with a category string; both stay settable.
    /// </summary>
    public class LutInfo
    {
        public string FilePath { get; set; }
        public string Category { get; set; }

        public LutInfo(string filePath, string category)
        {
            FilePath = filePath;
            Category = category;
        }
    }

    /// <summary>
    /// Bundles a processing manager, a layout, a mask Guid and two flags so they can be passed as
    /// one object.
    /// </summary>
    public class MaskUpdateParameters
    {
        public IProcessingManager ProcessingManager { get; }
        public ILayout Layout { get; }
        public Guid MaskState { get; }
        public bool IsUpdateOnlyPreview { get; }
        public bool IsCacheMask { get; }

        public MaskUpdateParameters(IProcessingManager processingManager, ILayout layout, Guid maskState, bool isUpdateOnlyPreview, bool isCacheMask)
        {
            ProcessingManager = processingManager;
            Layout = layout;
            MaskState = maskState;
            IsUpdateOnlyPreview = isUpdateOnlyPreview;
            IsCacheMask = isCacheMask;
        }
    }

    /// <summary>
    /// Read-only result of a preset update; Document is the only member declared nullable.
    /// </summary>
    public struct PresetUpdateResult
    {
        public IImageDocument? Document { get; }
        public IFiltersGroupDTO Preset { get; }
        public BitmapSource Image { get; }
        public PreviewSynchronization PreviewSynchronization { get; }

        public PresetUpdateResult(PreviewSynchronization previewSynchronization, IImageDocument? document, IFiltersGroupDTO preset, BitmapSource image)
        {
            PreviewSynchronization = previewSynchronization;
            Document = document;
            Preset = preset;
            Image = image;
        }
    }

    /// <summary>
    /// Has no access modifier, so it is internal to this assembly. All three members are nullable
    /// and settable.
    /// </summary>
    class PropagateProcessingExceptionEventArgs : IPropagateExceptionEventArgs<IDisposable>
    {
        #region Implementation of IPropagateExceptionEventArgs
        public string? FileName { get; set; }
        public Exception? Exception { get; set; }
        public IDisposable? Model { get; set; }
        #endregion
    }
}
