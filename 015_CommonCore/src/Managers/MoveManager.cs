/*
 * Stops zoom rendering while the image is being moved and turns it back on, with a fresh zoom
 * render, when the move ends. StartMoveImage and StopMoveImage are expected to be called as a pair
 * around the drag.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using System;

namespace Common.Core.Managers
{
    public class MoveManager
    {
        private readonly IProcessingManager _processingManager;
        private readonly IImageState _imageState;

        private LayersSettingsHelper _layersSettingsHelper;
        public MoveManager(IProcessingManager processingManager, IImageState imageState)
        {
            _processingManager = processingManager;
            _imageState = imageState;

            Init();
        }

        public void StartMoveImage()
        {
            MoveOperationStart();
        }

        public void StopMoveImage()
        {
            // An OperationCanceledException raised while finishing the move is swallowed, so
            // StopMoveImage returns quietly.
            try
            {
                MoveOperationFinished();
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void Init()
        {
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        private void MoveOperationStart()
        {
            _processingManager.IsRenderZoom(false);
        }

        private void MoveOperationFinished()
        {
            _processingManager.IsRenderZoom(true);
            System.Windows.Size zoomControlSize = _imageState.ImageStateInfo.ImagesGridSize;
            // Zoom rendering is re-enabled in every case, but a render is queued only for a
            // positive size; for example, a 0 by 600 grid skips it.
            if (zoomControlSize.Width > 0 && zoomControlSize.Height > 0)
            {
                RenderSetting renderSettingsForZoom = _layersSettingsHelper.CreateRenderSettingForZoom(_imageState, true);
                _ = _processingManager.AddRenderOperationZoomAsync(renderSettingsForZoom, false);
            }
        }

    }
}
