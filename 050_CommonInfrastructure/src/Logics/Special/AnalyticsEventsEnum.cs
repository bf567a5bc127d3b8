using System.Diagnostics.CodeAnalysis;

namespace Common.Infrastructure.Logics.Special
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum AnalyticsEventsEnum
    {
        Startup,
        AppLaunched,
        FirstTrial,
        Activated,
        StartupViewMode,
        Hardware,
        StartupImagesCount,

        /// <summary>
        /// The onboarding events start here, and the numbered screen events run from 2 to 8, with
        /// no member for screen 1.
        /// </summary>
        OnboardingOnboardingLaunched,
        OnboardingGetStartedClicked,
        OnboardingAddFolder,
        OnboardingChangeCatalog,
        OnboardingModify,
        Onboarding2ScreenPassed,
        Onboarding3ScreenPassed,
        Onboarding4ScreenPassed,
        Onboarding5ScreenPassed,
        Onboarding6ScreenPassed,
        Onboarding7ScreenPassed,
        Onboarding8ScreenPassed,
        OnboardingLetsGoClicked,

        SyncAdjustment,
        UILoadedTime,

        ExportToImage,
        ShareToMail,
        ShareToSmugMug,

        PresetSelected,
        PresetsCategorySelected,
        ViewMode,

        OpenImageNonRaw,
        OpenImageRaw,

        BatchProcessingProcessed,
        BatchProcessingCanceled,

        CropToolApply,
        CropToolCancel,

        FreeTransformToolApply,
        FreeTransformToolCancel,

        CloneStampToolApply,
        CloneStampToolCancel,

        EraseToolApply,
        EraseToolCancel,

        PresetsPanelStateChanged,
        AddCustomPresetpack,
        PresetCreated,

        ResetFiltersAll,
        ResetFilter,

        FilterAdvancedSettings,
        FilterQuickCompare,

        LayerAddedNewAdjustmentLayer,
        LayerAddedNewImageLayer,
        LayerAddedStampedLayer,
        LayerRemoved,

        LayerBlendSelected,
        FilterAdjusted,
        FilterBlendSelected,

        GradientMaskApply,
        GradientMaskCancel,

        RadialMaskApply,
        RadialMaskCancel,

        MaskingBrushApply,
        MaskingBrushCancel,
        CreateLuminosityMask,

        ToolbarAddRefFolder,
        LibraryAddRefFolder,
        MenuAddRefFolder,
        HotKeyAddRefFolder,
        ImportImages,

        OpenImage,
        SelectNode,
        
        LanguageOnStartup,
        LicenseActivation,
        LayoutFilterDeleted
    }

    /// <summary>
    /// Explicit ids with gaps, for example 111 then 113. Unknown is 0, the value of an unassigned
    /// field.
    /// </summary>
    public enum BundleIdEnum
    {
        Unknown = 0,
        Aurora = 111,
        Sydalin = 113,
        SydalinFlex = 119,
        Sydalin3cn = 121,
        Sydalin4 = 123
    }
}
