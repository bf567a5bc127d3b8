/*
 * Lists every filter kind as an enum whose members take implicit values counting up from zero in
 * declaration order, so None is 0 and AdjustableGradient is 1. Most members before
 * DevelopAdjustmentLayer carry a System.ComponentModel Description attribute holding a layer or
 * effect name that differs from the member name, for example AdjustableGradient with
 * AdjustableGraduatedAdjustmentLayer. Most later members carry none. No value is written out, so
 * inserting, removing or reordering a member shifts the number of every member after it, which
 * matters wherever the numeric value is stored or compared.
 */
using System.ComponentModel;

namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors FilterTypeEnum.h
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// None takes the value 0 and has no Description, so it is the value of a FilterType field
        /// that was never assigned.
        /// </summary>
        None,

        [Description("AdjustableGraduatedAdjustmentLayer")]
        AdjustableGradient,

        /// <summary>
        /// The versioned member sits next to the unversioned one, but the two are distinct members
        /// with distinct values and distinct description strings.
        /// </summary>
        [Description("AdjustableGraduated_v1_AdjustmentLayer")]
        AdjustableGradientVer1,


        [Description("ProContrastAdjustmentLayer")]
        AdvancedContrast,

        [Description("BiColorAdjustmentLayer")]
        BiColorToning,

        [Description("BrightnessContrastAdjustmentLayer")]
        BrightnessContrast,

        /// <summary>
        /// BWConversion and BWConversionV1 further down are separate members, and the V1 one is
        /// described as BWChannels_v1_Effect, not as a versioned form of this name.
        /// </summary>
        [Description("BWConversionEffectAdjustmentLayer")]
        BWConversion,

        [Description("ChannelMixerAdjustmentLayer")]
        ChannelMixer,

        [Description("ClarityLayer")]
        Clarity,

        /// <summary>
        /// The description is not always the member name plus a suffix: ColorFilter maps to
        /// ColorAdjustmentLayer while HSL below maps to ColorFilterAdjustmentLayer, so matching by
        /// member name alone can pick the wrong layer name.
        /// </summary>
        [Description("ColorAdjustmentLayer")]
        ColorFilter,

        [Description("ColorBalanceAdjustmentLayer")]
        ColorBalance,

        [Description("ContrastColorRangeAdjustmentLayer")]
        ColorContrast,

        [Description("WhiteBalanceAdjustmentLayer")]
        ColorTemperature,

        [Description("CrossProcessingAdjustmentLayer")]
        CrossProcessing,

        [Description("CurveLayer")]
        Curves,

        [Description("DenoiseColorEffect")]
        DenoiseColor,

        [Description("DenoiseCoarseEffect")]
        DenoiseCoarse,

        [Description("DenoiseDetailsEffect")]
        DenoiseDetails,

        [Description("DenoiseEffect")]
        Denoise,

        [Description("DenoiseStructureEffect")]
        DenoiseStructure,

        [Description("DEVELOPAdjustmentLayer")]
        DEVELOP,

        [Description("DehazeEffectAdjustmentLayer")]
        Dehaze,

        /// <summary>
        /// DetailsEnhancer has no Description, unlike its neighbours, and
        /// DetailsEnhancerAdjustmentLayer further down is a separate member with its own value.
        /// </summary>
        DetailsEnhancer,

        [Description("ComplexBleachAdjustmentLayer")]
        Dramatic,

        [Description("ExposureAdjustmentLayer")]
        Exposure,

        [Description("FogFilterAdjustmentLayer")]
        Fog,

        [Description("FoliageEnhanceAdjustmentLayer")]
        FoliageEnhancer,

        [Description("WarmSkylightEffectAdjustmentLayer")]
        GoldenHour,

        [Description("GrainNewAdjustmentLayer")]
        Grain,

        [Description("HighKeyAdjustmentLayer")]
        HighKey,

        [Description("HighlightsShadowsAdjustmentLayer")]
        HighlightsShadows,

        [Description("ColorFilterAdjustmentLayer")]
        HSL,

        [Description("ImageRadianceAdjustmentLayer")]
        ImageRadiance,

        /// <summary>
        /// Microstructure is described as HDRDetailLayer, while HDRDetails further down uses
        /// HDRDetailsAdjustmentLayer, so the two strings differ only in the words around Detail.
        /// </summary>
        [Description("HDRDetailLayer")]
        Microstructure,

        [Description("OrtonEffectAdjustmentLayer")]
        OrtonEffect,

        [Description("PhotoFilterAdjustmentLayer")]
        PhotoFilter,

        [Description("PolarizeAdjustmentLayer")]
        PolarizingFilter,

        [Description("RemoveColorCastAdjustmentLayer")]
        RemoveColorCast,

        [Description("VibranceAdjustmentLayer")]
        SaturationVibrance,

        [Description("MicroSharpnessAdjustmentLayer")]
        Sharpening,

        [Description("SoftFocusFilterAdjustmentLayer")]
        SoftFocus,

        [Description("GlowAdjustmentLayer")]
        SoftGlow,

        [Description("SplitWarmthAdjustmentLayer")]
        SplitColorWarmth,

        [Description("ColorToningAdjustmentLayer")]
        SplitToning,

        [Description("StructureAdjustmentLayer")]
        Structure,

        [Description("TextureOverlayAdjustmentLayer")]
        TextureOverlay,

        [Description("TextureOverlay_v1_AdjustmentLayer")]
        TextureOverlayV1,

        [Description("ToneLayer")]
        Tone,

        [Description("TopAndBottomLightingAdjustmentLayer")]
        TopBottomLighting,

        [Description("VignetteAdjustmentLayer")]
        Vignette,

        [Description("DynamicContrastAdjustmentLayer")]
        DynamicContrast,

        [Description("HistogramEqualizationAdjustmentLayer")]
        HistogramEqualization,

        [Description("HDRToneMappingAdjustmentLayer")]
        HDRToneMapping,

        /// <summary>
        /// HDRToneLayer, like StructureLayer and HDRStructureLayer below, has no Description and is
        /// a member in its own right, apart from its described neighbours.
        /// </summary>
        HDRToneLayer,

        [Description("HDRColorAdjustmentLayer")]
        HDRColor,


        [Description("HMSFilterEffect")]
        HMSFilter,

        [Description("NoiselessEffectAdjustmentLayer")]
        NoiselessEffect,

        [Description("QuickDenoiseAdjustmentLayer")]
        QuickDenoise,

        [Description("SmoothAreaEffect")]
        SmoothArea,

        StructureLayer,

        [Description("StructureNewAdjustmentLayer")]
        StructureNew,

        [Description("DetailsAdjustmentLayer")]
        Details,

        [Description("DodgeBurnAdjustmentLayer")]
        DodgeBurn,

        [Description("DenoiseLaplacianEffect")]
        DenoiseLaplacian,

        HDRStructureLayer,

        [Description("HDRDetailsAdjustmentLayer")]
        HDRDetails,

        [Description("LensCorrectionAdjustmentLayer")]
        LensCorrection,

        [Description("LensVignetteAdjustmentLayer")]
        LensVignette,

        /// <summary>
        /// From here to the end of the enum, only SunLightRaysEffect and BWConversionV1 carry a
        /// Description, and every other member is a bare name.
        /// </summary>
        DevelopAdjustmentLayer,
        HDRBasicFirstAdjustmentLayer,
        HDRBasicAdjustmentLayer,
        DodgeBurnOverlayLayer,
        DodgeBurnWhiteLayer,
        DodgeBurnBlackLayer,

        ExposureEffectAdjustmentLayer,

        ContrastAdjustmentLayer,

        ClarityAdjustmentLayer,

        DynBrightnessEffectHDRAdjustmentLayer,

        HighlightsEffectHDRAdjustmentLayer,

        BlackWhiteEffectAdjustmentLayer,

        ClarityNewAdjustmentLayer,

        BrillianceWarmthEffect,

        /// <summary>
        /// The SubLayer members are separate values from the similarly named members above, such as
        /// DevelopAdjustmentLayer, ClarityLayer and LensCorrection.
        /// </summary>
        DevelopAdjustmentSubLayer,
        BlacksWhitesEffectSubLayer,
        ClarityLayerSubLayer,
        RawDevelopAdjustmentSubLayer,
        LensCorrectionAdjustmentSubLayer,

        LUTMappingEffect,

        HueShiftEffect,

        [Description("SunLightRaysAdjustmentLayer")]
        SunLightRaysEffect,

        FadeEffect,

        BlacksWhitesEffect,

        SkyEnhancerAdjustmentLayer,

        SkinSoftenerNNEffect,

        AIEnhanceAdjustmentLayer,

        ExtendedColorAdjustmentLayer,

        DetailsEnhancerAdjustmentLayer,

        LandscapeEnhancerAdjustmentLayer,

        ColorEnhancerAdjustmentLayer,

        FaceEnhancerEffect,

        AIStructureEffect,

        SkyReplacementAdjustmentLayer,

        GlowNewAdjustmentLayer,

        [Description("BWChannels_v1_Effect")]
        BWConversionV1,

        /// <summary>
        /// LuminanceContrast shares its name with a PermissionEnum member, but the two enums are
        /// distinct types, and the numbers behind the two names are unrelated.
        /// </summary>
        LuminanceContrast,
        Presets,
        DreamBlur,
        FairyLights,
        FallColor,
        CropAndRotate,
        Glitch,
        EverydayProMoment,
        SimpleTrendyVibe,
        AdjustmentLayerRecursive,

        // The filters of the Sydalin 4 panel tabs (033's tables: canvas, essentials, creative,
        // portrait, pro, then the legacy ones); the catalogue knows them by these names.
        ProfileAdjustment,
        ImageRefinement,
        Looks,
        BWAestethics,
        SunTreatment,
        Accentuate,
        ColorToneAdjustment,
        Insightful,
        Filmlook,
        Background,
        DevelopRAWComponent,
        Midnight,
        CreativePack18,
        LuxeLook,
        ADPShadows,
        PostcardLook,
        EyeEnhance,
        SkinEnhance,
        TeethWhitening,
        RGB_Levels,
        AdvancedSL,
        CurveTuner,
        AdjustmentBrush,
        ACR_TransformLenscorrection,
        Levels,
        LensblurFocus,
        AdjustmentBlend,
        NoriseByPixelmator,
        ColorBalanceByPixelmator,
        DeHazeByPixelmator,
        EraserBrush,
        Portrait,
        CreativePack,
        Rotate,
        Sepia,
        ACR_BasicWB,
        ACR_BasicTone,
        ACR_BasicPresets,
        ACR_PresenceColor,
        ACR_PresenceSharp,
        ACR_PresenceTone,
        BasicTone,
        ACR_HSL,
        Denoise_SetsLegacy,
        Monochrome,
        SplitColor,
        FilmTone,
        Blurzy_Lenscorrection,
        GNDcore,
        /// <summary>
        /// Watermark is the last member and so has the highest value, so appending new members
        /// after it leaves every existing value unchanged.
        /// </summary>
        Watermark,
    }
}
