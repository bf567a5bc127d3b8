/*
 * Keeps four filter effects (horizontal shift, vertical shift, blend and rotation) in step between
 * slider units and the core filter's Mipl values. A SetOrientationModeChanged event, subscribed in
 * the constructor, picks the layer, the filter and its effects by parameter name. InitBrush then
 * reads their values, clamps any out-of-range values back into the core, and raises
 * OrientationFromCoreSet. Slider edits flow the other way through PreviewUpdateOrientation and
 * UpdateOrientation, which apply the document's flip/rotate transform and scale with ToMipl before
 * calling the filters service. EffectUpdated events come back through FromMipl and the inverse
 * transform into per-value events. NavigateTo and NavigateFrom must be paired, since they attach
 * and detach the render manager handlers and the aggregator subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

using Prism.Events;

using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Common.SetOrientation.Models
{
    public class SetOrientationModel
    {
        /// <summary>
        /// Slider-side limits: shifts run from 0 to 1, blend from 0 to 2, and rotation from -π to π
        /// radians, all inclusive.
        /// </summary>
        private const double MIN_SHIFT_PERCETAGE = 0d;
        private const double MAX_SHIFT_PERCETAGE = 1d;
        private const double MIN_BLEND_PERCETAGE = 0d;
        private const double MAX_BLEND_PERCETAGE = 2d;
        private const double MIN_ANGLE_RADIAN = -Math.PI;
        private const double MAX_ANGLE_RADIAN = Math.PI;

        private readonly IRenderManager _renderManager;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set by InitBrush and cleared by CleanBrush, so BrushService resources are freed only
        /// while an initialisation is live.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Processed rect of the last accepted full image; partial updates are forwarded only when
        /// their ProcessedRect matches it.
        /// </summary>
        private Rectangle _currentImageRect;
        /// <summary>
        /// Last grid size seen; ImageSizeChanged is raised only when a new size differs from it.
        /// </summary>
        private Size _imagesGridSize;
        /// <summary>
        /// Layer, filter and effects are all set together in OnSetOrientationModeChanged; an effect
        /// field is null when the filter has no effect with that parameter name.
        /// </summary>
        private ILayer _currentLayer;
        private IFilterDTO _filter;
        private IEffectDTO _horizontalShift;
        private IEffectDTO _orientationBlend;
        private IEffectDTO _orientationRotation;
        private IEffectDTO _verticalShift;

        private IImageDocument _imageDocument;
        /// <summary>
        /// Set in NavigateTo only for a non-null document and used by NavigateFrom to unsubscribe.
        /// </summary>
        private SubscriptionToken _effectUpdatedSubcriptionToken;
        private SubscriptionToken _layoutChangedSubcriptionToken;

        private SubscriptionToken _reinitBrushSubcriptionToken;

        public event Action<ImageVary> ImageCurrentChanged;

        public event Action<ImageVary> PartImageCurrentChanged;

        public event Action CurrentLayoutChanged;

        public event Action<string> FilterNameChanged;

        /// <summary>
        /// Carries hShift, vShift, blend and angle in slider units, after the inverse flip/rotate
        /// transform.
        /// </summary>
        public event Action<double, double, double, double> OrientationFromCoreSet;

        public event Action<double> HorShiftFromCoreSet;

        public event Action<double> VertShiftFromCoreSet;

        public event Action<double> BlendFromCoreSet;

        public event Action<double> RotationFromCoreSet;

        public event Action<Size> ImageSizeChanged;

        /// <summary>
        /// Init subscribes to SetOrientationModeChanged without keeping a token, so NavigateFrom
        /// does not remove that subscription.
        /// </summary>
        public SetOrientationModel(IRenderManager renderManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// Render manager handlers are attached even for a null document, but the aggregator
        /// subscriptions are added only for a non-null one; the zoom and compare toolbar buttons
        /// are disabled in both cases.
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);

            _imageDocument = document;
            if (_imageDocument != null)
            {
                _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>()
                                                   .Subscribe(OnCurrentLayoutChanged, ThreadOption.PublisherThread);

                _reinitBrushSubcriptionToken = _eventAggregator.GetEvent<ReinitBrush>()
                                                   .Subscribe(OnReinitBrush, ThreadOption.PublisherThread);

                _effectUpdatedSubcriptionToken = _eventAggregator.GetEvent<EffectUpdated>()
                                                   .Subscribe(OnEffectUpdated, ThreadOption.PublisherThread);
            }
        }

        /// <summary>
        /// CleanBrush runs before _imageDocument is cleared because it frees resources through that
        /// document's BrushService.
        /// </summary>
        public void NavigateFrom()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            CleanBrush();

            if (_imageDocument != null)
            {
                _imageDocument = null;

                _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
                _eventAggregator.GetEvent<ReinitBrush>().Unsubscribe(_reinitBrushSubcriptionToken);
                _eventAggregator.GetEvent<EffectUpdated>().Unsubscribe(_effectUpdatedSubcriptionToken);
            }
        }

        /// <summary>
        /// Public so it can be attached to the render manager; null info is ignored.
        /// </summary>
        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            if (imageStateInfo != null && imageStateInfo.ImagesGridSize != _imagesGridSize)
            {
                _imagesGridSize = imageStateInfo.ImagesGridSize;
                RaiseImageSizeChanged();
            }
        }

        /// <summary>
        /// Frees the brush, has the filters service reset the filter, then InitBrush rereads the
        /// reset values and republishes them; if the reset is cancelled, InitBrush is skipped.
        /// </summary>
        public void Reset()
        {
            try
            {
                if (_imageDocument?.FiltersService == null)
                {
                    return;
                }

                CleanBrush();

                _imageDocument.FiltersService.ResetFilter(_imageDocument, _filter, true);
                InitBrush();
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Sends the values through PreviewUpdateEffects, which, unlike UpdateEffects in
        /// UpdateOrientation, receives no filter name or description text.
        /// </summary>
        internal void PreviewUpdateOrientation(double hShift, double vShift, double blend, double angle)
        {
            if (_imageDocument?.FiltersService == null)
            {
                return;
            }

            // When the document is flipped or rotated, the angle and the shift point are moved
            // from on-screen orientation into core orientation; otherwise the values pass
            // unchanged.
            if(FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
            {
                angle = FlipRotateHelper.ApplyFlipRotateTransformAngle(angle, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                var point = FlipRotateHelper.ApplyFlipRotateTransformPoint(
                                        new Point(hShift, vShift), 
                                        _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                hShift = point.X;
                vShift = point.Y;
            }

            _imageDocument.FiltersService.PreviewUpdateEffects(_imageDocument, GetEffectsList(hShift, vShift, blend, angle));

        }

        /// <summary>
        /// Applies the same transform as PreviewUpdateOrientation, then commits with the filter
        /// name and the translated "Orientation changed" text; cancellation is swallowed.
        /// </summary>
        internal void UpdateOrientation(double hShift, double vShift, double blend, double angle)
        {
            try
            {
                if (_imageDocument?.FiltersService == null)
                {
                    return;
                }

                if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                {
                    angle = FlipRotateHelper.ApplyFlipRotateTransformAngle(angle, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                    var point = FlipRotateHelper.ApplyFlipRotateTransformPoint(
                                            new Point(hShift, vShift),
                                            _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                    hShift = point.X;
                    vShift = point.Y;
                }

                _imageDocument.FiltersService.UpdateEffects(_imageDocument,
                                                            _filter.Name,
                                                            TranslatorExtension.Translate("Orientation changed"),
                                                            GetEffectsList(hShift, vShift, blend, angle));
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Pairs each effect with its value scaled by ToMipl, using the angle branch only for
        /// rotation; for example, hShift 0.3 becomes 30 and angle π/2 becomes -90.
        /// </summary>
        private List<(IEffectDTO, double)> GetEffectsList(double hShift, double vShift, double blend, double angle)
        {
            var effects = new List<(IEffectDTO, double)>
            {
                (_horizontalShift, ToMipl(hShift)),
                (_verticalShift, ToMipl(vShift)),
                (_orientationBlend, ToMipl(blend)),
                (_orientationRotation, ToMipl(angle, true)),
            };
            return effects;
        }

        /// <summary>
        /// Guarded by _isInited, so repeated calls such as Reset followed by NavigateFrom free
        /// BrushService resources only while the brush is initialised.
        /// </summary>
        private void CleanBrush()
        {
            if (_isInited)
            {
                _isInited = false;
                _imageDocument.BrushService?.FreeResources();
            }
        }

        /// <summary>
        /// Convert the MIPL Filter value to Slider Value between 0 and 1
        /// </summary>
        private double FromMipl(double value, string paramName)
        {
            // A value counts as an angle when its name matches the rotation effect's name; for
            // example, -90 gives π/2, while 30 for a shift or blend gives 0.3.
            bool isAngle = _orientationRotation?.ParamName == paramName;
            var result = isAngle ? -value * Math.PI / 180 : value / 100;
            return result;
        }

        private void Init()
        {
            _eventAggregator.GetEvent<SetOrientationModeChanged>().Subscribe(OnSetOrientationModeChanged, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Must run after OnSetOrientationModeChanged has set _filter and all four effects, because
        /// their Value and ParamName are read without null checks.
        /// </summary>
        private void InitBrush()
        {
            _isInited = true;

            double hShift = FromMipl(_horizontalShift.Value, _horizontalShift.ParamName);
            double vShift = FromMipl(_verticalShift.Value, _verticalShift.ParamName);
            double blend = FromMipl(_orientationBlend.Value, _orientationBlend.ParamName);
            double angle = FromMipl(_orientationRotation.Value, _orientationRotation.ParamName);

            // One out-of-range value causes all four to be clamped and written back; for example,
            // a core shift of 150 reads as 1.5 and is stored as 100.
            if (!IsEffectsValuesValid(hShift, vShift, blend, angle))
            {
                hShift = Math.Min(Math.Max(MIN_SHIFT_PERCETAGE, hShift), MAX_SHIFT_PERCETAGE);
                vShift = Math.Min(Math.Max(MIN_SHIFT_PERCETAGE, vShift), MAX_SHIFT_PERCETAGE);
                blend = Math.Min(Math.Max(MIN_BLEND_PERCETAGE, blend), MAX_BLEND_PERCETAGE);
                angle = Math.Min(Math.Max(MIN_ANGLE_RADIAN, angle), MAX_ANGLE_RADIAN);

                // Clamped values are still core values, so they are stored without the flip/rotate
                // transform.
                try
                {
                    _imageDocument?.FiltersService?.UpdateEffects(_imageDocument,
                                                                  _filter.Name,
                                                                  TranslatorExtension.Translate("Orientation changed"),
                                                                  GetEffectsList(hShift, vShift, blend, angle));
                }
                catch (OperationCanceledException)
                {
                }
            }

            // Raised every time, whether or not clamping took place.
            FilterNameChanged?.Invoke(_filter.Name);

            // The inverse transform is applied after the write-back, so the core keeps
            // untransformed values while the sliders receive on-screen ones.
            if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
            {
                angle = FlipRotateHelper.InvertFlipRotateTransformAngle(angle, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                var point = FlipRotateHelper.InvertFlipRotateTransformPoint(new Point(hShift, vShift), _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                hShift = point.X;
                vShift = point.Y;
            }
            OrientationFromCoreSet?.Invoke(hShift, vShift, blend, angle);
        }

        /// <summary>
        /// Bounds are inclusive, and NaN fails every comparison, so it counts as invalid.
        /// </summary>
        private bool IsEffectsValuesValid(double hShift, double vShift, double blend, double angle)
        {
            bool isHShiftValid = hShift >= MIN_SHIFT_PERCETAGE && hShift <= MAX_SHIFT_PERCETAGE;
            bool isVShiftValid = vShift >= MIN_SHIFT_PERCETAGE && vShift <= MAX_SHIFT_PERCETAGE;
            bool isBlendValid = blend >= MIN_BLEND_PERCETAGE && blend <= MAX_BLEND_PERCETAGE;
            bool isAngleValid = angle >= MIN_ANGLE_RADIAN && angle <= MAX_ANGLE_RADIAN;
            bool isEffectsValuesValid = isHShiftValid && isVShiftValid && isBlendValid && isAngleValid;
            return isEffectsValuesValid;
        }

        /// <summary>
        /// Any layout change leaves this mode by navigating to the Move module.
        /// </summary>
        private void OnCurrentLayoutChanged(ILayout layout)
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        /// <summary>
        /// Ignores updates for other layers or filters; a matching effect is converted with
        /// FromMipl and raised on its own event.
        /// </summary>
        private void OnEffectUpdated(EffectUpdatedParameters parameters)
        {
            if (parameters.LayerID == _currentLayer?.ID && parameters.FilterID == _filter?.ID)
            {
                if (_horizontalShift != null && parameters.Effect.ParamName == _horizontalShift.ParamName)
                {
                    // Under flip/rotate, both shift events go to the helper instead of raising
                    // HorShiftFromCoreSet directly.
                    if(FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                    {
                        var hShift = FromMipl(parameters.Effect.Value, parameters.Effect.ParamName);
                        
                        var flipRotate = _imageDocument.FlipRotateImageManager.FlipRotateInfo;
                        
                        FlipRotateHelper.InvertFlipRotateTransformX(hShift, flipRotate, HorShiftFromCoreSet, VertShiftFromCoreSet);
                    }
                    else
                        HorShiftFromCoreSet?.Invoke(FromMipl(parameters.Effect.Value, parameters.Effect.ParamName));
                }
                // The vertical shift follows the same path as the horizontal one, with
                // InvertFlipRotateTransformY.
                if (_verticalShift != null && parameters.Effect.ParamName == _verticalShift.ParamName)
                {
                    if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                    {
                        var vShift = FromMipl(parameters.Effect.Value, parameters.Effect.ParamName);
                       
                        var flipRotate = _imageDocument.FlipRotateImageManager.FlipRotateInfo;
                        
                        FlipRotateHelper.InvertFlipRotateTransformY(vShift, flipRotate, HorShiftFromCoreSet, VertShiftFromCoreSet);
                    }
                    else
                        VertShiftFromCoreSet?.Invoke(FromMipl(parameters.Effect.Value, parameters.Effect.ParamName));
                }


                if (_orientationBlend != null && parameters.Effect.ParamName == _orientationBlend.ParamName)
                {
                    BlendFromCoreSet?.Invoke(FromMipl(parameters.Effect.Value, parameters.Effect.ParamName));
                }

                // Rotation is checked last, so the return only skips the plain raise below.
                if (_orientationRotation != null && parameters.Effect.ParamName == _orientationRotation.ParamName)
                {
                    if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                    {
                        var rotate = FromMipl(parameters.Effect.Value, parameters.Effect.ParamName);
                       
                        var flipRotate = _imageDocument.FlipRotateImageManager?.FlipRotateInfo;
                      
                        rotate = FlipRotateHelper.InvertFlipRotateTransformAngle(rotate, flipRotate);
                        
                        RotationFromCoreSet?.Invoke(rotate);
                        
                        return;
                    }

                    RotationFromCoreSet?.Invoke(FromMipl(parameters.Effect.Value, parameters.Effect.ParamName));
                }
            }
        }

        private bool IsImageVaryOrDocumentNull(ImageVary imageVary)
        {
            bool isImageVaryOrDocumentNull = imageVary == null || _imageDocument == null;
            return isImageVaryOrDocumentNull;
        }

        /// <summary>
        /// Accepts a full image only when its ProcessedRect equals the document's visible rect, and
        /// records that rect for the part-image check.
        /// </summary>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (!IsImageVaryOrDocumentNull(imageVary) &&
                _imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect)
            {
                _currentImageRect = imageVary.ProcessedRect;
                RaiseImageCurrentChanged(imageVary);
            }
        }

        /// <summary>
        /// The update rect must lie inside the part; for example, width 100 accepts Left 20 with
        /// Width 80 but rejects Width 81, and a negative Left or Top is rejected.
        /// </summary>
        private bool IsSizeAndRectangleValid(System.Drawing.Size partSize, Rectangle updateRect)
        {
            bool isSizeAndRectangledValid = partSize.Width >= updateRect.Left + updateRect.Width
                                            && partSize.Height >= updateRect.Top + updateRect.Height
                                            && updateRect.Left >= 0 && !(updateRect.Top < 0);
            return isSizeAndRectangledValid;
        }

        /// <summary>
        /// Forwards a partial update only when it fits the zoomed image size and belongs to the
        /// last accepted full image.
        /// </summary>
        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            // Returns early when _imageDocument or imageVary is null.
            if (IsImageVaryOrDocumentNull(imageVary))
            {
                return;
            }

            var partSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            var updateRect = imageVary.UpdateRect;

            if (!IsImageVaryOrDocumentNull(imageVary) 
                &&  IsSizeAndRectangleValid(partSize, updateRect) 
                &&  _currentImageRect == imageVary.ProcessedRect)
            {
                PartImageCurrentChanged?.Invoke(imageVary);
            }
        }

        /// <summary>
        /// Reacts only to ReinitBrush for the current filter; _filter must already be set, as its
        /// ID is read without a null check.
        /// </summary>
        private void OnReinitBrush(uint filterId)
        {
            if (filterId == _filter.ID)
            {
                ReinitBrush();
            }
        }

        /// <summary>
        /// A missing effect leaves its field null, yet InitBrush reads all four, so the filter has
        /// to carry each of the four names.
        /// </summary>
        private void OnSetOrientationModeChanged(SetOrientationModeChangedParameters layerFilter)
        {
            _currentLayer = layerFilter.Layer;
            _filter = layerFilter.Filter;
            _orientationBlend = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "Blend");
            _orientationRotation= _filter.Effects.FirstOrDefault(effect => effect.ParamName == "Rotation");
            _verticalShift =_filter.Effects.FirstOrDefault(effect => effect.ParamName == "VerticalShift");
            _horizontalShift = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "HorizontalShift");

            InitBrush();
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        /// <summary>
        /// Skipped when no document is open, although _imagesGridSize has already been updated.
        /// </summary>
        private void RaiseImageSizeChanged()
        {
            if (_imageDocument != null)
            {
                ImageSizeChanged?.Invoke(_imagesGridSize);
            }
        }

        /// <summary>
        /// Cleans before initialising, so the _isInited guard frees the old resources before new
        /// values are read.
        /// </summary>
        private void ReinitBrush()
        {
            CleanBrush();
            InitBrush();
        }

        /// <summary>
        /// Inverse of FromMipl: multiplies slider units by 100, or turns radians into degrees with
        /// the sign flipped; for example, 0.5 gives 50 and -π gives 180.
        /// </summary>
        private double ToMipl(double value, bool isAngle = false)
        {
            double result = isAngle ? -value * 180 / Math.PI : value * 100;
            return result;
        }
    }
}
