/*
 * Adds an image as a new layer under a caller-chosen ID by calling the two-argument AddImageLayer.
 * Because it is waitable it returns a value, which is true even when a null manager skips the
 * call.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class AddImageLayerOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        public uint NewLayerID { get; set; }
        /// <summary>
        /// Добавляемое изображение
        /// </summary>
        public IMiplImage MiplImage { get; set; }

        #endregion

        public AddImageLayerOperation(IMiplImage miplImage, uint id)
        {
            NewLayerID = id;
            MiplImage = miplImage;
        }

        /// <summary>
        /// Добавляет изображение в слой, который добавляется после слоя id
        /// </summary>
        /// <param name="processingManager"></param>
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.AddImageLayer(MiplImage, NewLayerID);

            return true;
        }
    }
}
