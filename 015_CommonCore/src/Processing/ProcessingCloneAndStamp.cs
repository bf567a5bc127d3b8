/*
 * Wraps a native clone-and-stamp brush controller for one layer, drives its stroke lifecycle and
 * renders its output. CreateMiplCloneAndStampController must run first; until then, and after
 * ResetCloneAndStampBrush or Dispose, every brush call does nothing and every result getter
 * returns null. Most stroke actions clear any pending preview on the controller before they act,
 * while Preview and CancelStroke leave it alone. Render asks the controller which region changed,
 * clamps that region, checks it against the oriented processing size, then packs the committed
 * result and the preview into one RenderResult between the started and finished events.
 */
#region using

using Common.Core.Interfaces.Settings;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;
using MiplWrapper;
using System.Windows;
using Common.Core.MiplModels;
using System.Drawing;
using Common.Core.Interfaces;
using Point = System.Windows.Point;

#endregion

namespace Common.Core.Processing
{
    /// <summary>
    /// ProcessingCloneAndStamp Class
    /// </summary>
    public class ProcessingCloneAndStamp : Processing
    {
        #region Member Variables

        /// <summary>
        /// The only state shared by every method; null before creation and after reset or dispose,
        /// which is why each method checks it first.
        /// </summary>
        private CloneAndStampControllerWrapper _cloneAndStampController;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCloneAndStamp" /> class.
        /// </summary>
        /// <param name="miplProcessor">MiplImageProcessor instance</param>
        public ProcessingCloneAndStamp(MiplImageProcessor miplProcessor) :
            base(ProcessingTypeEnum.CloneAndStamp, new ProcessingSettings(Color.Transparent))
        {
            // The controller is not built here, so the brush methods do nothing until
            // CreateMiplCloneAndStampController is called.
            SetMiplImageProcessor(miplProcessor);
        }

        #endregion

        #region Methods

        #region Clone and Stamp Brush Methods

        public override void CreateMiplCloneAndStampController(uint idLayer)
        {
            // Builds the controller through the processor wrapper for the layer with the given id;
            // all later brush calls act on that layer.
            _cloneAndStampController = ProcessorWrapper.CreateCloneAndStampController(idLayer);
        }

        public override void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushSetting(brushSetting);
        }

        public override void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushMode(brushMode);
        }

        public override void SetClonePoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetClonePoint(point);
        }

        public override void SetStampPoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetStampPoint(point);
        }

        public override void StartCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // The preview is cancelled before the stroke starts, the same order used by
            // FinishCloneAndStampBrush, StrokeCloneAndStamp and GetCloneAndStampFullResult.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.StartStroke();
        }

        public override void FinishCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();            
            _cloneAndStampController.FinishStroke();
        }

        public override void CancelCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Unlike start, finish and stroke, cancelling a stroke does not cancel the preview
            // first.
            _cloneAndStampController.CancelStroke();
        }

        public override void StrokeCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Stroke(point);
        }

        public override void PreviewCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // No preview cancel here, so a new preview is requested without first clearing the
            // previous one.
            _cloneAndStampController.Preview(point);
        }

        public override void CancelPreviewCloneAndStamp()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
        }

        public override void ResetCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            // After disposal the field is nulled, so later brush calls become no-ops until a
            // controller is created again.
            _cloneAndStampController.Dispose();
            _cloneAndStampController = null;
        }

        public override IMiplImage GetCloneAndStampFullResult()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            _cloneAndStampController.CancelPreview();
            // The preview is cleared first, so the full result is taken after it is removed.
            return _cloneAndStampController.GetFullResult();
        }

        public ImageVary GetFullResultLowRes()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            
            // The low-resolution result carries only the GL image; both rectangles are empty and
            // no other image data is set.
            var ret = _cloneAndStampController.GetFullGLResultLowRes();
            return new ImageVary(Rectangle.Empty, Rectangle.Empty, null, false) { GLImage = ret };
        }

        #endregion

        /// <inheritdoc />
        public override IRenderResult Render(long operationID, RenderSetting renderSettings)
        {
            // A NoRender request returns before any result is built or any event is raised.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NoRender))
            {
                return null;
            }

            var renderResultData = new RenderResult(operationID);
            renderResultData.ProcessingType = ProcessingType;
            renderResultData.ProcessingRender = renderSettings.ProcessingRender;

            // если запрос обновить только область изменений
            var updateRect = Rectangle.Empty;
            // Without RenderCurrentPart the rectangle stays empty, the size check below passes
            // with zero width and height, and the controller result is requested with an empty
            // final rectangle.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart))
            {
                // The working-image change area takes priority; the preview change area is used
                // only when the working area is empty.
                updateRect = GetCloneAndStampUpdateRect();

                // если область не определена, то делать нечего
                if (updateRect == Rectangle.Empty)
                {
                    return null;
                }

                // Only the origin is clamped and the size is kept, so X = -5 with Width = 20
                // becomes X = 0 with Width = 20, moving the right edge from 15 to 20.
                if (updateRect.X < 0)
                {
                    updateRect.X = 0;
                }

                if (updateRect.Y < 0)
                {
                    updateRect.Y = 0;
                }
            }

            
            // The processing size after flip and rotation, so the update rectangle is compared in
            // the oriented frame.
            var updateSize = MiplFlipRotateHelper.GetFlipRotateSize(renderSettings.ImageProcessorSettings.ProcessingSize, renderSettings.FlipRotateInfo.GetImageOrientation());
            // иначе вылетит в другом потоке
            if (updateSize.Width < updateRect.Width || updateSize.Height < updateRect.Height)
            {
                return null;
            }

            // The started event is raised only after every early return above has been passed.
            RaiseRenderStarted(renderSettings);

            var imageCurrent = RenderCloneAndStamp(renderSettings, updateRect);
            // The preview always spans the whole processing ROI, whatever the update rectangle is.
            var imagePreview = RenderCloneAndStampPreview(renderSettings);
            renderResultData.ImageCurrent =imageCurrent;
            // Original and current point to the same ImageVary instance.
            renderResultData.ImageOriginal = imageCurrent;
            renderResultData.ImagePreview = imagePreview;

            RaiseRenderFinished(renderResultData);

            return renderResultData;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The base class is disposed first; the null-conditional call covers a controller that
            // was never created or was already reset.
            _cloneAndStampController?.Dispose();
            _cloneAndStampController = null;
        }

        private Rectangle GetCloneAndStampUpdateRect()
        {
            if (_cloneAndStampController == null)
            {
                return Rectangle.Empty;
            }

            var workingUpdateRect = _cloneAndStampController.GetWorkingImageUpdateRect();
            // IsEmpty is true only when location and size are all zero.
            if (!workingUpdateRect.IsEmpty)
            {
                return workingUpdateRect;
            }

            return _cloneAndStampController.GetPreviewUpdateRect();
        }

        private ImageVary RenderCloneAndStamp(RenderSetting renderSettings, Rectangle finalRect)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            // Returns the latest committed GL result, limited to the final rectangle inside the
            // processing ROI and size.
            var glImage = _cloneAndStampController.GetLastGLResult(
                renderSettings.ImageProcessorSettings.ProcessingROI,
                renderSettings.ImageProcessorSettings.ProcessingSize,
                finalRect);

            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, finalRect)
            {
                GLImage = glImage
            };
        }

        private ImageVary RenderCloneAndStampPreview(RenderSetting renderSettings)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            var glImage = _cloneAndStampController.GetGLPreview();

            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingROI)
            {
                GLImage = glImage
            };
        }

        #endregion
    }
}
