/*
 * Connects the crop screen to the rest of the application through the Prism event aggregator. The
 * public *Changed methods publish crop edits as events. Init subscribes to the matching *Changing
 * events on the UI thread and passes each payload to a delegate field that the owner of this model
 * assigns. NavigateTo must run before CropImage or GetImageWithoutCrop, because it stores the
 * document they read; it also turns off the zoom and compare buttons, backs up the cold/hot pixel
 * setting and subscribes to flip/rotate changes. NavigateFrom drops that subscription and restores
 * the pixel setting. CropImage either applies the frame, mapped through any flip or rotate, or
 * cancels the crop when the frame is unchanged.
 */
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.CropEvents;
using static Common.Infrastructure.Events.FlipRotateEvents;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using System;
using System.Threading.Tasks;
using ImageDrawing = System.Drawing;
using MediaImaging = System.Windows.Media.Imaging;

namespace Common.Crop.Models
{
    public class CropImageModel
    {
        private readonly IUIController _uiController;
        private readonly ILayersManager _layersManager;
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Null until NavigateTo runs; every document-based method reads it.
        /// </summary>
        private IImageDocument _document;
        /// <summary>
        /// Kept only so that NavigateFrom can unsubscribe the handler added in NavigateTo.
        /// </summary>
        private SubscriptionToken _flipRotateSubscription;

        /// <summary>
        /// The owner of this model assigns these callbacks. Each one is invoked with ?., so an
        /// unassigned callback silently drops its event.
        /// </summary>
        public Action<CropMode> CropModeChanging;
        public Action<int> CropWidthChanging;
        public Action<int> CropHeightChanging;
        public Action<double> CropAngleChanging;
        public Action<bool> CropAngleIsChanging;
        public Action<bool> CropIsGoldenRatioChanging;
        public Action<bool> CropAngleManipulationChanged;
        public Action<CropAdjustment> ResetCrop;
        /// <summary>
        /// If these two are unassigned, CropImage gets null adjustments, and a null actual
        /// adjustment still counts as a change to apply.
        /// </summary>
        public Func<CropAdjustment> GetActualCropAdjustment;
        public Func<CropAdjustment> GetInitialCropAdjustment;
        public Func<MediaImaging.BitmapSource, MediaImaging.BitmapSource> GetCropImage;
        public Action<FlipRotateInfo> FlipRotateChanged;

        public CropImageModel(IUIController uiController, ILayersManager layersManager)
        {
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));

            // The aggregator comes from the shared container rather than the constructor, and Init
            // subscribes once per instance, at construction.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void NavigateTo(IImageDocument document)
        {
            _document = document;
            _layersManager.SetCurrentModeLayout(document);

            // Zoom, compare and quick compare are switched off on entry; nothing in this class
            // switches them back on.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);

            // Paired with RestoreColdHotPixels in NavigateFrom; the backup is taken for the
            // document that was just stored.
            _document.LayersService.BackupDisableColdHotPixels(document);
            // Unlike the Init subscriptions, this one uses Prism's default thread option, so the
            // handler runs on the publishing thread.
            _flipRotateSubscription = _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(FlipRotateChangedEvent);
        }

        /// <summary>
        /// These public methods send edits outward; incoming *Changing events are handled by the
        /// private handlers registered in Init.
        /// </summary>
        public void CropModeChanged(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
        }

        public void CropAngleChanged(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Publish(angle);
        }

        public void CropWidthChanged(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Publish(width);
        }

        public void CropHeightChanged(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Publish(isGoldenRatio);
        }

        /// <summary>
        /// Resets the golden-ratio and angle-changing flags to false through the callbacks only; no
        /// event is published.
        /// </summary>
        public void InitDefaultSettings()
        {
            RaiseCropIsGoldenRatioChanging(false);
            RaiseCropAngleIsChanging(false);
        }

        public IImageDocument GetImageDocument()
        {
            return _document;
        }

        /// <summary>
        /// Uses the document stored by NavigateTo; if NavigateTo has not run, the document is null
        /// and the call fails.
        /// </summary>
        public Task<ImageVary> GetImageWithoutCrop()
        {
            var imageDocument = GetImageDocument();
            return imageDocument.CropService.GetFitToScreenWithoutCropAsync(imageDocument);
        }

        public void RaiseShowCropProgress()
        {
            // The progress text is passed through the translator before publishing, so users see
            // it in their own language.
            _eventAggregator.GetEvent<ShowProgress>().Publish(new BlockingProgressInfo(Common.Localizer.Helpers.TranslatorExtension.Translate("Applying Crop...")));
        }

        public void RaiseHideCropProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Subscribe(OnCropAngleIsChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Subscribe(OnCropAngleChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropModeChangingEvent>().Subscribe(OnCropModeChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Subscribe(OnCropWidthChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Subscribe(OnCropHeightChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Subscribe(OnCropIsGoldenRatioChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropResetEvent>().Subscribe(OnCropResetEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropAngleManipulationEvent>().Subscribe(OnCropAngleManipulationEvent, ThreadOption.UIThread);
        }

        private void OnCropAngleManipulationEvent(bool isActive)
        {
            CropAngleManipulationChanged?.Invoke(isActive);
        }

        private void FlipRotateChangedEvent(FlipRotateInfo obj)
        {
            FlipRotateChanged?.Invoke(obj);
        }

        /// <summary>
        /// Applies the crop when the current frame differs from the initial one or when no current
        /// adjustment is available; otherwise cancels it.
        /// </summary>
        public async Task CropImage()
        {
            IImageDocument document = GetImageDocument();
            CropAdjustment cropAdjustment = GetActualCropAdjustment?.Invoke();
            CropAdjustment initialAdjustment = GetInitialCropAdjustment?.Invoke();

            // A frame equal to the initial adjustment means the user changed nothing, so the crop
            // is cancelled rather than applied.
            if (cropAdjustment == null || !cropAdjustment.Equals(initialAdjustment))
            {
                // With no flip or rotate info, the orientation is treated as ORIENT_TOPLEFT, which means
                // no transform.
                var imageOrientation = document.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.ORIENT_TOPLEFT;
                // Only a non-identity orientation with a real adjustment needs remapping. The size
                // and center go through the flip/rotate helper, using the stored image size for
                // the point.
                if (imageOrientation != ImageOrientationEnum.ORIENT_TOPLEFT && cropAdjustment != null)
                {
                    cropAdjustment.CropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, imageOrientation);
                    cropAdjustment.CropCenter = MiplFlipRotateHelper.GetFlipRotatePoint(cropAdjustment.CropCenter, document.ImageStorage.ImageInfo.ImageSize, imageOrientation);
                    // The top-left corner is rebuilt from the mapped center and size rather than
                    // mapped itself. For example, center (500,400) with size 400x300 gives
                    // location (300,250).
                    cropAdjustment.CropLocation = new ImageDrawing.Point(cropAdjustment.CropCenter.X - cropAdjustment.CropSize.Width / 2,
                        cropAdjustment.CropCenter.Y - cropAdjustment.CropSize.Height / 2);
                }

                // The layer cache is cleared before the crop starts, and the presets preview is
                // refreshed only after the awaited crop completes.
                _layersManager.ClearMiplCache(document);
                await document.CropService.CropImage(document, cropAdjustment, document.CancellationToken);
                _uiController.UpdatePresetsPreview();
            }
            else
            {
                // The null checks let a cancel pass through quietly when no document or crop
                // service is set.
                document?.CropService?.CropCancel();
            }
        }

        /// <summary>
        /// Cancel hands on the initial adjustment for the frame to go back to; Reset hands on
        /// none, and the frame takes its largest size.
        /// </summary>
        private void CropReset(bool isCancel)
        {
            RaiseResetCrop(isCancel ? GetInitialCropAdjustment?.Invoke() : null);
        }

        private void OnCropModeChangingEvent(CropMode cropMode)
        {
            CropModeChanging?.Invoke(cropMode);
        }

        private void OnCropWidthChangingEvent(int width)
        {
            CropWidthChanging?.Invoke(width);
        }

        private void OnCropHeightChangingEvent(int height)
        {
            CropHeightChanging?.Invoke(height);
        }

        private void OnCropAngleChangingEvent(double angle)
        {
            CropAngleChanging?.Invoke(angle);
        }

        /// <summary>
        /// Goes through the same Raise method that InitDefaultSettings uses, so both paths reach
        /// the same callback.
        /// </summary>
        private void OnCropAngleIsChangingEvent(bool isChanging)
        {
            RaiseCropAngleIsChanging(isChanging);
        }

        private void RaiseCropAngleIsChanging(bool isChanging)
        {
            CropAngleIsChanging?.Invoke(isChanging);
        }

        private void OnCropIsGoldenRatioChangingEvent(bool isGoldenRatio)
        {
            RaiseCropIsGoldenRatioChanging(isGoldenRatio);
        }

        private void RaiseCropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanging?.Invoke(isGoldenRatio);
        }

        private void RaiseResetCrop(CropAdjustment cropAdjustment)
        {
            ResetCrop?.Invoke(cropAdjustment);
        }

        private void OnCropResetEvent(bool isCancel)
        {
            CropReset(isCancel);
        }

        /// <summary>
        /// Unsubscribes only if NavigateTo created a token, then restores the pixel setting backed
        /// up on entry.
        /// </summary>
        internal void NavigateFrom()
        {
            if (_flipRotateSubscription != null)
                _eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_flipRotateSubscription);
            _document?.LayersService?.RestoreColdHotPixels(_document);            
        }

    }
}
