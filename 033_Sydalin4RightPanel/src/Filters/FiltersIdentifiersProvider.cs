/*
 * Maps each filter group to a fixed, ordered list of filter types, builds the map once in the
 * constructor and serves it through GetFilterIdentifiers. FiltersDTOFactory turns a group's list
 * into DTOs in this order. ModifiedFiltersDTOFactory uses the Deprecated list to choose which of a
 * layer's filters to show.
 */
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Sydalin4.RightPanel.Filters
{
    public class FiltersIdentifiersProvider : IFiltersIdentifiersProvider
    {
        /// <summary>
        /// Filled once, and the same list instances are handed out on every call, so a caller that
        /// changes a returned list changes it for all later callers too.
        /// </summary>
        private readonly Dictionary<FilterGroupType, List<FilterType>> _filtersGroups;

        public FiltersIdentifiersProvider() => _filtersGroups = GetFiltersGroups();

        /// <summary>
        /// A group with no entry in the map throws KeyNotFoundException; the six groups below are
        /// the only keys.
        /// </summary>
        public List<FilterType> GetFilterIdentifiers(FilterGroupType groupType) => _filtersGroups[groupType];

        /// <summary>
        /// Canvas takes its list from GetToolsFilterIdentifiers and Deprecated from
        /// GetModifiedFilterIdentifiers, so these method names do not match their keys.
        /// </summary>
        private static Dictionary<FilterGroupType, List<FilterType>> GetFiltersGroups() => new Dictionary<FilterGroupType, List<FilterType>>()
        {
            { FilterGroupType.Canvas, GetToolsFilterIdentifiers() },
            { FilterGroupType.Portrait, GetPortraitIdentifiers() },
            { FilterGroupType.Essentials, GetEssentialsFilterIdentifiers()  },
            { FilterGroupType.Creative, GetCreativeFilterIdentifiers()  },
            { FilterGroupType.Pro, GetProFilterIdentifiers()  },
            { FilterGroupType.Deprecated, GetModifiedFilterIdentifiers()  }
        };

        /// <summary>
        /// Holds a single entry, so the Canvas group yields exactly one DTO.
        /// </summary>
        private static List<FilterType> GetToolsFilterIdentifiers() =>
            new List<FilterType>
            {
                FilterType.ProfileAdjustment
            };

        /// <summary>
        /// Nine types; their order here becomes the order of the resulting DTOs.
        /// </summary>
        private static List<FilterType> GetEssentialsFilterIdentifiers() =>
            new List<FilterType>
            {
                FilterType.AIEnhanceAdjustmentLayer,
                FilterType.ImageRefinement,
                FilterType.Looks,
                FilterType.BWAestethics,
                FilterType.SunTreatment,
                FilterType.Accentuate,
                FilterType.ColorToneAdjustment,
                FilterType.LandscapeEnhancerAdjustmentLayer,
                FilterType.Insightful
            };

        /// <summary>
        /// Denoise also appears in the Pro list, so one filter type can belong to more than one
        /// group.
        /// </summary>
        private static List<FilterType> GetCreativeFilterIdentifiers() =>
            new List<FilterType>
            {
                FilterType.Filmlook,
                FilterType.Denoise,
                FilterType.Background,
                FilterType.DevelopRAWComponent,
                FilterType.Midnight,
                FilterType.CreativePack18,
                FilterType.LuxeLook,
                FilterType.SunLightRaysEffect,
                FilterType.ADPShadows,
                FilterType.PostcardLook
            };

        /// <summary>
        /// Four types for the Portrait group; FilterType.Portrait in the Deprecated list is a
        /// separate value.
        /// </summary>
        private static List<FilterType> GetPortraitIdentifiers() =>
            new List<FilterType>
            {
                FilterType.FaceEnhancerEffect,
                FilterType.EyeEnhance,
                FilterType.SkinEnhance,
                FilterType.TeethWhitening
            };


        /// <summary>
        /// Six types; Denoise here is the same value that is used in the Creative list.
        /// </summary>
        private static List<FilterType> GetProFilterIdentifiers() =>
            new List<FilterType>
            {
                FilterType.Sharpening,
                FilterType.Denoise,
                FilterType.AdjustableGradient,
                FilterType.RGB_Levels,
                FilterType.AdvancedSL,
                FilterType.CurveTuner
            };

        /// <summary>
        /// Thirty-four types. ModifiedFiltersDTOFactory checks a layer's filters against this list
        /// with Contains, so the order here does not affect that factory's output.
        /// </summary>
        private static List<FilterType> GetModifiedFilterIdentifiers() =>
            new List<FilterType>
            {
                FilterType.AdjustmentBrush,
                FilterType.ACR_TransformLenscorrection,
                FilterType.Levels,
                FilterType.LensblurFocus,
                FilterType.AdjustmentBlend,
                FilterType.CropAndRotate,
                FilterType.SkyEnhancerAdjustmentLayer,
                FilterType.NoriseByPixelmator,
                FilterType.ColorBalanceByPixelmator,
                FilterType.DeHazeByPixelmator,
                FilterType.EraserBrush,
                FilterType.Portrait,
                FilterType.CreativePack,
                FilterType.Rotate,
                FilterType.Sepia,
                FilterType.ACR_BasicWB,
                FilterType.ACR_BasicTone,
                FilterType.ACR_BasicPresets,
                FilterType.ACR_PresenceColor,
                FilterType.ACR_PresenceSharp,
                FilterType.ACR_PresenceTone,
                FilterType.Curves,
                FilterType.BrightnessContrast,
                FilterType.Vignette,
                FilterType.BasicTone,
                FilterType.ACR_HSL,
                FilterType.Denoise_SetsLegacy,
                FilterType.Monochrome,
                FilterType.SplitColor,
                FilterType.FilmTone,
                FilterType.Blurzy_Lenscorrection,
                FilterType.DetailsEnhancer,
                FilterType.GNDcore,
                FilterType.Watermark
            };
    }
}
