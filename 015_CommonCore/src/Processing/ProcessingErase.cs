/*
 * Renders an eraser step whose orientation is set once from flip/rotate info at construction.
 * Render resets the abort state, computes the update rectangle and stores it as FinalRect on the
 * processor settings, runs the base RenderImage, then assembles the current image and, depending
 * on flags, the original image, histograms and mask into a RenderResult. Each stage runs inside a
 * MiplScopeProfiler scope. It returns null on NoRender, when no update is needed, when RenderImage
 * fails, or when rendering was aborted or the object was disposed in the meantime.
 */
#region using

using System.Drawing;
using MiplWrapper;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Common.Core.MiplModels;

#endregion

namespace Common.Core.Processing
{
    /// <summary>
    /// ProcessingErase Class
    /// </summary>
    public class ProcessingErase : Processing
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingErase" /> class.
        /// </summary>
        public ProcessingErase(FlipRotateInfo flipRotateInfo) :
            base(
                ProcessingTypeEnum.Erase,
                new ProcessingSettings(Color.Transparent))
        {
            // Orientation is read once here; later renders take their flip/rotate info from the
            // render settings.
            SetImageOrientation(flipRotateInfo.GetImageOrientation());
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public override IRenderResult Render(long operationID, RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NoRender))
                return null;

            // Abortability comes from the settings on each call, and the aborted flag is cleared
            // so a previous abort does not cancel this render.
            _canAbortRendering = renderSettings.GetIsRenderAbortable();
            _isRenderAborted = false;

            using (var p = new MiplScopeProfiler("MiplRender"))
            {
                // Raised before the update-rectangle check, so the null returns below follow a
                // started event with no finished event.
                RaiseRenderStarted(renderSettings);

                var renderResultData = new RenderResult(operationID);
                renderResultData.ProcessingType = ProcessingType;
                renderResultData.ProcessingRender = renderSettings.ProcessingRender;
                var imageProcessorSettings = renderSettings.ImageProcessorSettings;
                // FinalRect must be filled before the need-render check, RenderImage and
                // GetRenderResultImage use these settings.
                imageProcessorSettings.FinalRect = GetUpdateRect(renderSettings);

                if (!IsNeedRenderCheckUpdateRect(renderSettings))
                {
                    return null;
                }

                // RenderImage may complete even though an abort or a dispose happened meanwhile,
                // so both flags are checked again afterwards.
                if (!RenderImage(imageProcessorSettings) || _isRenderAborted || _disposed)
                {
                    return null;
                }

                // From here on the render is no longer abortable, and the result is assembled in
                // full.
                _canAbortRendering = false;

                renderResultData.ImageCurrent = GetRenderResultImage(
                        imageProcessorSettings.ProcessingROI,
                        imageProcessorSettings.FinalRect,
                        renderSettings.ImageResultSize,
                        renderSettings.FlipRotateInfo);

                using (var rp = new MiplScopeProfiler("RenderOriginalImage"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                    {
                        // Built only when RenderOriginal is requested; otherwise ImageOriginal is
                        // left unset.
                        renderResultData.ImageOriginal = RenderOriginalImage(
                            imageProcessorSettings.ProcessingROI,
                            imageProcessorSettings.ProcessingSize,
                            renderSettings.FlipRotateInfo);
                    }
                }

                using (var rp = new MiplScopeProfiler("RenderHistogram"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                    {
                        renderResultData.HistogramImages = RenderHistograms();
                    }
                }

                if (_isRenderMask)
                {
                    using (var rp = new MiplScopeProfiler("RenderMask"))
                    {
                        // рендерим маску
                        // для экономии времени отключаем рендер обычного изображения (в нём нет необходимости)
                        renderResultData.ProcessingRender &= ~ProcessingRenderEnum.RenderMask;
                        // заменяем отрендеренное изображение макси
                        renderResultData.ImageCurrent.GLImageMask = RenderGLMask(
                            imageProcessorSettings.ProcessingROI,
                            imageProcessorSettings.FinalRect);
                        renderResultData.ImageCurrent.IsMaskRender = true;
                    }
                }

                if (ProcessingType == ProcessingTypeEnum.Crop && _firstRenderFitToScreen)
                {
                    using (var rp = new MiplScopeProfiler("RenderBitmapSourceForFitToScreen")) 
                    {
                        // для определения масштаба для FitToScreen необходим BitmapSource
                        renderResultData.ImageCurrent?.CreateBitmap();
                        renderResultData.ImageOriginal?.CreateBitmap();
                        // Reset so the bitmaps for fit-to-screen are built only on the first
                        // render.
                        _firstRenderFitToScreen = false;
                    }
                }

                using (var rp = new MiplScopeProfiler("RaiseRenderFinished"))
                {
                    // The finished event receives the same result object that is returned.
                    RaiseRenderFinished(renderResultData);
                }

                return renderResultData;
            }
        }
        #endregion
    }
}
