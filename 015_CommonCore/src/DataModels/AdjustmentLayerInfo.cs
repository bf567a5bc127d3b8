/*
 * Holds one adjustment layer's descriptive data, preview images and three effect lists, and picks
 * which list applies. The constructor stores the given lists as they are, and GetEffects chooses
 * among them by layer type and a raw flag, falling back to the general list. Child lets layers
 * nest. Only the two images can be changed after construction.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    public class AdjustmentLayerInfo
    {
        public int Order { get; }
        public string InfoImageName { get; }
        public string InfoDescription { get; }
        public string Identifier { get; }
        public string Name { get; }
        public string NameRaw { get; }
        public string NameOriginal { get; }
        public string NameRawOriginal { get; }
        public FilterType FilterType { get; }
        public BitmapSource? ImageBefore { get; set; }
        public BitmapSource? ImageAfter { get; set; }
        /// <summary>
        /// General effect list. GetEffects returns it for adjustment layers and uses it as the last
        /// fallback for image layers.
        /// </summary>
        private List<IEffectDTO> _effects { get; }
        private List<IEffectDTO> _imgEffects { get; }
        private List<IEffectDTO> _rawEffects { get; }
        public List<EffectsGroup> EffectsGroups { get;  }
        public List<AdjustmentLayerInfo> Child { get;}

        public AdjustmentLayerInfo(string infoImageName, string infoDescription, string identifier, string name, string nameRaw,
            string nameOriginal, string nameRawOriginal, FilterType filterType,
            BitmapSource? imageBefore, BitmapSource? imageAfter, List<IEffectDTO> effects, List<IEffectDTO> imgEffects,
            List<IEffectDTO> rawEffects, List<EffectsGroup> effectsGroups, List<AdjustmentLayerInfo> child,
            int order)
        {
            Order = order;
            InfoImageName = infoImageName;
            InfoDescription = infoDescription;
            Identifier = identifier;
            FilterType = filterType;
            Name = name;
            NameRaw = nameRaw;
            NameOriginal = nameOriginal;
            NameRawOriginal = nameRawOriginal;
            ImageBefore = imageBefore;
            ImageAfter = imageAfter;
            _effects = effects;
            _imgEffects = imgEffects;
            _rawEffects = rawEffects;
            EffectsGroups = effectsGroups;
            Child = child;
        }

        /// <summary>
        /// Compares the raw list's count with zero through a null-conditional, so a non-empty raw
        /// list gives true.
        /// </summary>
        public bool IsRawSpecificFilter()
        {
            return _rawEffects?.Count != 0;
        }

        /// <summary>
        /// Example: an image layer with isRaw true, an empty raw list and two image effects returns
        /// the image list. With isRaw false the raw list is skipped entirely. Any layer type other
        /// than Image or Adjustment returns null.
        /// </summary>
        public List<IEffectDTO>? GetEffects(LayerTypeEnum layerTypeEnum = LayerTypeEnum.Adjustment, bool isRaw = false)
        {
            switch (layerTypeEnum)
            {
                case LayerTypeEnum.Image:
                {
                    // If it is a raw specific filter, use the raw effects
                    if (isRaw)
                    {
                        // For raw input the raw list wins, then the image list, before the general
                        // fallback.
                        if (_rawEffects.Count != 0) return _rawEffects;
                    
                        if (_imgEffects.Count != 0) return _imgEffects;
                    }
                    else
                    {
                        if (_imgEffects.Count != 0) return _imgEffects;
                    }
                                    
                    // Fall back to the original effects if none of the above are available
                    return _effects;
                }
                case LayerTypeEnum.Adjustment:
                    return _effects;
            }
            return null;
        }
    }
}
