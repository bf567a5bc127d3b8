// Stand-in for the native image engine's effect catalogue: the effects that the program's filter
// catalogue (FiltersInfo.plist) names, each with its parameters by name. The engine's own limits
// of a parameter are a plain -100 to 100 around 0; the catalogue gives the range and the default
// each slider shows. A curve parameter holds its knots, a straight curve at first.
using System.Collections.Generic;
using System.Linq;

namespace MiplWrapper
{
    public class MiplEffectFactory
    {
        private const string CurveEffect = "MIPLCurveEffect";

        private static readonly Dictionary<string, string[]> Effects = new Dictionary<string, string[]>
        {
            { "MIPLWhiteBalanceEffect", new[] { "Temperature", "Tint" } },
            { "MIPLDevelopCommonEffectID", new[] { "Exposure", "Contrast", "Highlights", "Shadows" } },
            { "MIPLLensCorrectionEffect", new[] { "Vignette", "Vignette Midpoint", "ChromaticAberrationR", "ChromaticAberrationB", "AutoLensCorrectionOn", "ChromaticAberrationOn", "DefringeOn" } },
            { "MIPLProfileAdjustmentEffect", new[] { "Amount" } },
            { "MIPLAIEnhanceEffect", new[] { "Amount" } },
            { "MIPLImageRefinementEffect", new[] { "Amount" } },
            { "MIPLLooksEffect", new[] { "Amount" } },
            { "MIPLBWAestethicsEffect", new[] { "Amount" } },
            { "MIPLSunTreatmentEffect", new[] { "Amount" } },
            { "MIPLAccentuateEffect", new[] { "Amount" } },
            { "MIPLColorToneAdjustmentEffect", new[] { "Amount" } },
            { "MIPLLandscapeEnhancerEffect", new[] { "Amount" } },
            { "MIPLInsightfulEffect", new[] { "Amount" } },
            { "MIPLFilmlookEffect", new[] { "Amount" } },
            { "MIPLBackgroundEffect", new[] { "Amount" } },
            { "MIPLDevelopRAWComponentEffect", new[] { "Amount" } },
            { "MIPLMidnightEffect", new[] { "Amount" } },
            { "MIPLCreativePack18Effect", new[] { "Amount" } },
            { "MIPLLuxeLookEffect", new[] { "Amount" } },
            { "MIPLSunRaysEffect", new[] { "Amount", "Length", "HorizontalShift", "VerticalShift" } },
            { "MIPLADPShadowsEffect", new[] { "Amount" } },
            { "MIPLPostcardLookEffect", new[] { "Amount" } },
            { "MIPLFaceEnhancerEffect", new[] { "Amount" } },
            { "MIPLEyeEnhanceEffect", new[] { "Amount" } },
            { "MIPLSkinEnhanceEffect", new[] { "Amount" } },
            { "MIPLTeethWhiteningEffect", new[] { "Amount" } },
            { "MIPLSharpenEffect", new[] { "Amount", "Radius" } },
            { "MIPLDenoiseLaplacianEffect", new[] { "Amount" } },
            { "MIPLAdjustableGradientEffect", new[] { "Exposure", "Contrast" } },
            { "MIPLRGBLevelsEffect", new[] { "Black", "Gamma", "White" } },
            { "MIPLAdvancedSLEffect", new[] { "Shadows", "Highlights" } },
            { "MIPLCurveTunerEffect", new[] { "Amount" } },
            { "MIPLAdjustmentBrushEffect", new[] { "Amount" } },
            { "MIPLACR_TransformLenscorrectionEffect", new[] { "Amount" } },
            { "MIPLLevelsEffect", new[] { "Amount" } },
            { "MIPLLensblurFocusEffect", new[] { "Amount" } },
            { "MIPLAdjustmentBlendEffect", new[] { "Amount" } },
            { "MIPLCropAndRotateEffect", new[] { "Angle" } },
            { "MIPLSkyEnhancerEffect", new[] { "Amount" } },
            { "MIPLNoriseByPixelmatorEffect", new[] { "Amount" } },
            { "MIPLColorBalanceByPixelmatorEffect", new[] { "Amount" } },
            { "MIPLDeHazeByPixelmatorEffect", new[] { "Amount" } },
            { "MIPLEraserBrushEffect", new[] { "Amount" } },
            { "MIPLPortraitEffect", new[] { "Amount" } },
            { "MIPLCreativePackEffect", new[] { "Amount" } },
            { "MIPLRotateEffect", new[] { "Angle" } },
            { "MIPLSepiaEffect", new[] { "Amount" } },
            { "MIPLACR_BasicWBEffect", new[] { "Temperature", "Tint" } },
            { "MIPLACR_BasicToneEffect", new[] { "Exposure", "Contrast" } },
            { "MIPLACR_BasicPresetsEffect", new[] { "Amount" } },
            { "MIPLACR_PresenceColorEffect", new[] { "Vibrance", "Saturation" } },
            { "MIPLACR_PresenceSharpEffect", new[] { "Clarity" } },
            { "MIPLACR_PresenceToneEffect", new[] { "Highlights", "Shadows" } },
            { "MIPLCurveEffect", new[] { "RGB", "R", "G", "B" } },
            { "MIPLBrightnessContrastEffect", new[] { "Brightness", "Contrast" } },
            { "MIPLVignetteEffect", new[] { "Amount", "Midpoint", "HorizontalShift", "VerticalShift" } },
            { "MIPLFillColorEffect", new[] { "R", "G", "B", "A" } },
            { "MIPLBasicToneEffect", new[] { "Exposure", "Contrast" } },
            { "MIPLACR_HSLEffect", new[] { "Hue", "Saturation", "Luminance" } },
            { "MIPLDenoise_SetsLegacyEffect", new[] { "Amount" } },
            { "MIPLMonochromeEffect", new[] { "Amount" } },
            { "MIPLSplitColorEffect", new[] { "Balance" } },
            { "MIPLFilmToneEffect", new[] { "Amount" } },
            { "MIPLBlurzy_LenscorrectionEffect", new[] { "Amount" } },
            { "MIPLDetailsEffect", new[] { "Amount" } },
            { "MIPLGNDcoreEffect", new[] { "Amount" } },
            { "MIPLWatermarkEffect", new[] { "Amount" } },
            { "MIPLExposureEffect", new[] { "Exposure" } },
            { "MIPLHSLEffect", new[] { "Hue", "Saturation", "Luminance" } },
            { "MIPLBlackWhiteEffect", new[] { "Apply", "Red", "Green", "Blue" } },
            { "MIPLBWChannels_v1_Effect", new[] { "Apply", "Red", "Green", "Blue" } },
            { "MIPLBiColorToningEffect", new[] { "Amount", "HueTop", "SaturationTop", "LightnessTop", "HueBottom", "SaturationBottom", "LightnessBottom", "TopColorEnabled", "BottomColorEnabled", "Preset" } },
            { "MIPLDodgeBurnEffect", new[] { "Overall Amount" } },
            { "MIPLLUTMappingEffect", new[] { "Amount", "Texture" } },
            { "MIPLRemoveColorCastEffect", new[] { "RemovalMethod", "Color", "Amount" } },
            { "MIPLSkinSoftenerNNEffect", new[] { "Amount" } },
            { "MIPLSkyReplacementEffect", new[] { "Amount", "Texture" } },
            { "MIPLSplitToningEffect", new[] { "Amount", "HighlightsHue", "HighlightsSaturation", "ShadowsHue", "ShadowsSaturation", "Balance" } },
            { "MIPLTextureOverlayEffect", new[] { "Amount", "Texture" } },
            { "MIPLTextureOverlay_v1_Effect", new[] { "Amount", "Texture" } },
            { "MIPLAdjustableGradient_v1_Effect", new[] { "Exposure", "Contrast" } },
            { "MIPLStructureEffect", new[] { "Amount" } },
        };

        /// <summary>
        /// Null for an effect the engine does not have: callers skip such effects.
        /// </summary>
        public List<IMiplParameter> GetEffectParameters(string effectIdentifier)
        {
            if (effectIdentifier == null || !Effects.TryGetValue(effectIdentifier, out var names))
            {
                return null;
            }

            return names.Select(name => (IMiplParameter)new Parameter(name, effectIdentifier == CurveEffect ? new List<float> { 0, 0, 1, 1 } : null)).ToList();
        }

        private class Parameter : IMiplParameter
        {
            private readonly string _name;
            private readonly object _optionalData;

            public Parameter(string name, object optionalData)
            {
                _name = name;
                _optionalData = optionalData;
            }

            public string GetName() => _name;

            public float GetDefaultValue() => 0;

            public float GetMinValue() => -100;

            public float GetMaxValue() => 100;

            public bool IsHidden() => false;

            public object GetOptionalData() => _optionalData;
        }
    }
}
