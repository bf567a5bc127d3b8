/*
 * Represents one document layer, either an adjustment layer with no image or an image layer backed
 * by an IMiplImage, with its opacity, blend mode, filters, mask and develop parameters. The Guid
 * tokens State, MaskState and HistoryId mark content, mask and history identity; callers replace
 * them through ChangeState, ChangeMaskState and the history setters, and IsMaskCached follows the
 * mask token. Clone and Copy start from MemberwiseClone, then renew or deep-copy chosen members.
 * Thumbnails are built from ImageSource, flipped or rotated, and cached until
 * FlipRotateImagePreview or a sourced Copy rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

using MiplWrapper;

using static Common.Core.Containers.AppStorages;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace Common.Core.DataModels
{
    public class Layer : ILayer
    {
        /// <summary>
        /// Cached thumbnail, null until GetThumbnail first builds it.
        /// </summary>
        private BitmapSource _imagePreview;
        /// <summary>
        /// Last size passed to GetThumbnail; it stays Size.Empty until then, which
        /// FlipRotateImagePreview treats as no thumbnail yet.
        /// </summary>
        private Size _thumbSize;

        public uint ID { get; private set; }
        public bool IsRaw { get; private set; }

        public double Opacity { get; set; }

        public double FiltersAmount { get; set; }

        public MiplBlendMode BlendMode { get; set; }

        public bool IsBlendModeChanged { get; set; }

        public LayerEnabledEnum LayerEnabled { get; set; }

        public LayerTypeEnum LayerType { get; private set; }

        public int DisplayNumber { get; private set; }

        public string Name { get; set; }

        public BitmapSource ImageMask { get; set; }

        public IFiltersGroupDTO FiltersGroup { get; set; }

        public bool IsPresetChanged { get; set; }

        public string WorkspaceIdentifier { get; private set; }

        public bool IsWorkspaceChanged { get; set; }

        public Guid State { get; set; }

        public IMiplImage ImageSource { get; private set; }

        public List<byte> Mask { get; set; }

        public Guid MaskState { get; private set; }

        public bool IsMaskCached { get; private set; }

        public Guid HistoryId { get; private set; }

        public bool IsHidden { get; private set; }
        public bool IsBaseLayer { get; private set; }
        public string CacheNameImageFile { get; set; }
        public bool IsOriginalTextureModyfied { get; private set; }

        public ImageMappingModes ImageMappingMode { get; set; }
        public DevelopParameters DevelopParameters { get; set; }
        public System.Windows.Media.Matrix TransformMatrix { get; set; }
        public Dictionary<string, double> LayerPresetAmounts { get; set; }

        /// <summary>
        /// Adjustment layer named from the translated prefix plus the number, e.g. displayNumber 3
        /// gives "Adjustment Layer 3" before translation, with an empty cache file name.
        /// </summary>
        public Layer(uint id, int displayNumber, IFiltersGroupFactory filtersGroupFactory)
            : this(id, $"{"Adjustment Layer".Translate()} {displayNumber}", string.Empty, filtersGroupFactory)
        {
            DisplayNumber = displayNumber;
        }

        public Layer(uint id, string name, string cacheNameImageFile, IFiltersGroupFactory filtersGroupFactory, IMiplImage imageSource = null, bool isHiddenLayer = false, bool isBaseLayer = false)
        {
            ID = id;
            Name = name;
            this.CacheNameImageFile = cacheNameImageFile;
            ImageSource = imageSource;
            IsHidden = isHiddenLayer;
            IsBaseLayer = isBaseLayer;
            ImageMappingMode = ImageMappingModes.Stretch;

            // InitValues must follow the ImageSource assignment because it sets LayerType and
            // IsRaw from it; it also resets ImageMappingMode to Stretch.
            InitValues();

            // Each layer gets its own filters group tagged with this layer's ID.
            FiltersGroup = filtersGroupFactory.CreateFiltersGroupDTO();
            FiltersGroup.LayerID = ID;
            LayerPresetAmounts = new Dictionary<string, double>();
        }

        public Layer(uint id, AddImageLayerParameters parameters, IFiltersGroupFactory filtersGroupFactory)
            : this(id, parameters.LayerName, parameters.FileName, filtersGroupFactory, parameters.MiplImage)
        {
            // Set after the chained constructor so the parameter value overrides the Stretch set
            // by InitValues; HistoryId keeps its fresh Guid unless the parameters supply one.
            ImageMappingMode = parameters.ImageMappingMode;
            if (parameters.HistoryId.HasValue)
            {
                HistoryId = (Guid)parameters.HistoryId;
            }
        }

        public void SetLayerOriginalTextureModyfied()
        {
            IsOriginalTextureModyfied = true;
        }

        public bool GetIsSyntheticTexture()
        {
            // Case-insensitive suffix test on the cache file name; an adjustment layer's empty
            // name gives false.
            return this.CacheNameImageFile.EndsWith("miplcompressedimagedata", StringComparison.OrdinalIgnoreCase);
        }

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        /// <summary>
        /// A new mask token clears the cache flag, while SetMaskStateFromHistory restores a known
        /// token and marks it cached.
        /// </summary>
        public void ChangeMaskState()
        {
            MaskState = Guid.NewGuid();
            IsMaskCached = false;
        }

        public void SetHistoryId(Guid guid)
        {
            HistoryId = guid;
        }

        public void SetStateFromHistory(Guid guid)
        {
            State = guid;
        }

        public void SetMaskStateFromHistory(Guid guid)
        {
            MaskState = guid;
            IsMaskCached = true;
        }

        public void SetWorkspaceId(string workspaceId)
        {
            WorkspaceIdentifier = workspaceId;
        }

        private void InitValues()
        {
            this.DevelopParameters = new DevelopParameters();

            this.DevelopParameters.FixLensDistortion = 0;

            MaskState = Guid.Empty;
            State = Guid.NewGuid();
            HistoryId = Guid.NewGuid();
            IsMaskCached = false;
            Opacity = 1;
            FiltersAmount = 1;
            IsPresetChanged = false;
            LayerEnabled = LayerEnabledEnum.Enable;
            WorkspaceIdentifier = Guid.NewGuid().ToString();
            IsWorkspaceChanged = false;
            ImageMappingMode = ImageMappingModes.Stretch;
            _imagePreview = null;
            if (ImageSource == null)
            {
                LayerType = LayerTypeEnum.Adjustment;
                IsRaw = false;
            }
            else
            {
                LayerType = LayerTypeEnum.Image;
                IsRaw = ImageSource.GetIsRaw();
            }
        }

        public object Clone()
        {
            // Keeps ID and every Guid token; ImageMask, FiltersGroup and DevelopParameters are
            // cloned, while ImageSource, Mask, LayerPresetAmounts and the cached thumbnail stay
            // shared with the original.
            Layer result = (Layer)MemberwiseClone();
            result.ImageMask = ImageMask?.Clone();
            result.FiltersGroup = FiltersGroup.Clone();
            result.DevelopParameters = (DevelopParameters)this.DevelopParameters.Clone();
            return result;
        }

        public ILayer Copy(uint copyId)
        {
            // The copy gets a new ID, a copy name and fresh state, mask and history Guids, is
            // enabled and is never a base layer; FiltersGroup, ImageMask, Mask, LayerPresetAmounts
            // and ImageSource stay shared with the original.
            Layer result = (Layer)MemberwiseClone();
            result.ID = copyId;
            result.Name = GetCopyName();
            result.MaskState = Guid.NewGuid();
            result.State = Guid.NewGuid();
            result.HistoryId = Guid.NewGuid();
            result.DevelopParameters = (DevelopParameters)this.DevelopParameters.Clone();
            result.LayerEnabled = LayerEnabledEnum.Enable;
            result.IsBaseLayer = false;

            return result;
        }

        public ILayer Copy(uint copyId, IMiplImage source, string pathToSource)
        {
            Layer copy = (Layer)this.Copy(copyId);
            copy.CacheNameImageFile = pathToSource;
            copy.ImageSource = source;
            // Clearing the cached thumbnail makes the next GetThumbnail rebuild it from the new
            // source.
            copy._imagePreview = null;
            return copy;
        }

        public void SetImageSourceForInitialLayer(IMiplImage image, string layerName)
        {
            // LayerType, IsRaw and the cached thumbnail are not recomputed here.
            ImageSource = image;
            this.DevelopParameters.FixLensDistortion = 0;

            Name = layerName;
        }

        public BitmapSource GetThumbnail(Size size, Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo)
        {
            // The size is recorded even when the cached thumbnail is returned, and a cached
            // thumbnail is returned whatever size or flip info is passed.
            _thumbSize = size;
            if (_imagePreview == null)
            {
                // When raw develop is applied at load, the plain thumbnail is used; otherwise one
                // with raw develop applied.
                if (AppSettings.IsRawDevelopApplyInLoadImage)
                {
                    _imagePreview = ImageSource?.GetThumbnail(size).GetData();
                }
                else
                {
                    _imagePreview = ImageSource?.GetThumbnailWithRawDevelop(size).GetData();
                }
                if (flipRotateInfo != null)
                {
                    _imagePreview = Models.FlipRotateHelper.ApplyFlipRotateTransform(_imagePreview, flipRotateInfo);
                }
            }
            return _imagePreview;
        }

        public void FlipRotateImagePreview(Infrastructure.Models.FlipRotate.FlipRotateInfo info)
        {
            if (_thumbSize == Size.Empty)
            {
                return;
            }

            // Refetches the untransformed thumbnail at the last size so the new info replaces
            // earlier transforms instead of stacking on them.
            BitmapSource tmp = null;
            if (AppSettings.IsRawDevelopApplyInLoadImage)
            {
                tmp = ImageSource?.GetThumbnail(_thumbSize).GetData();
            }
            else
            {
                tmp = ImageSource?.GetThumbnailWithRawDevelop(_thumbSize).GetData();
            }

            _imagePreview = Models.FlipRotateHelper.ApplyFlipRotateTransform(tmp, info);
        }

        public Size GetImageSize()
        {
            // An adjustment layer or a disposed layer reports an empty 0 by 0 size.
            return ImageSource?.GetSize() ?? default(Size);
        }

        public void PresetCreated(IFiltersGroupDTO preset)
        {
            // Adopting the created preset's Uuid ties this layer's filters group to that preset.
            IsPresetChanged = false;
            FiltersGroup.Uuid = preset.Uuid;
        }

        public void SetMaskCachedFlag()
        {
            IsMaskCached = true;
        }

        public void Dispose()
        {
            // Clone and Copy(uint) share ImageSource, so disposing one layer disposes the source
            // the others still hold.
            ImageSource?.Dispose();
            ImageSource = null;
        }

        private string GetCopyName()
        {
            // The format string is translated before the layer name is inserted.
            return string.Format("Copy of {0}".Translate(), Name);
        }
    }
}
