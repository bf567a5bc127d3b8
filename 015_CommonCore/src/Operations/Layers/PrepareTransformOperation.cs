/*
 * Starts a transform on one layer and returns the TransformImages built by the manager. It uses
 * the layer ID, foreground settings, background settings and flip/rotate info captured at
 * construction. A null manager yields null.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
   public class PrepareTransformOperation : ProcessingOperationWaitable<TransformImages>
   {
        private MiplWrapper.ImageProcessorSettingsWrapper _bkgSettings;
        private MiplWrapper.ImageProcessorSettingsWrapper _frgSettings;
        private readonly FlipRotateInfo _flipRotateInfo;

        #region Properties

        private uint LayerID { get; set; }

        #endregion

        #region Methods

        public PrepareTransformOperation(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings, FlipRotateInfo flipRotateInfo)
        {
            LayerID = layerID;
            _frgSettings = foregroundSettings;
            _bkgSettings = backgroundSettings;
            _flipRotateInfo = flipRotateInfo;
        }

        /// <summary>
        /// Начало трансформации
        /// </summary>
        /// <param name="processingManager"></param>
        protected override TransformImages ExecuteOperation(IProcessingExtended processingManager)
        {
            // The foreground settings are passed before the background ones, the same order as the
            // constructor parameters. Swapping the two fields would hand the manager reversed
            // settings.
            return processingManager?.PrepareTransform(LayerID, _frgSettings, _bkgSettings, _flipRotateInfo);
        }
        #endregion
    }
}
