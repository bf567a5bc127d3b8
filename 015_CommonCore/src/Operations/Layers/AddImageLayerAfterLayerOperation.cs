/*
 * Adds an imported image as a new layer with a caller-chosen ID. The insertion details from
 * AddImageLayerParameters (the layer to follow, invert-crop, mapping mode and ignore-rotation) are
 * packed into AddLayerParameters at construction and handed to the manager with the image.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    // <summary>
    // Добавляет импортированное изображение
    // </summary>
    public class AddImageLayerAfterLayerOperation : ProcessingOperation
    {
        #region Properties

        public IMiplImage MiplImage { get; set; }

        public uint NewLayerID { get; set; }

        private AddLayerParameters AddLayerParameters { get; set; }

        #endregion

        public AddImageLayerAfterLayerOperation(uint layerId, AddImageLayerParameters parameters)
        {
            MiplImage = parameters.MiplImage;
            NewLayerID = layerId;
            // The constructor reads members of parameters, so a null argument throws here rather
            // than at execution. MiplImage is taken from the same object.
            AddLayerParameters = new AddLayerParameters(parameters.LayerAfterId, parameters.DoInvertCrop, parameters.ImageMappingMode, parameters.IgnoreRotation);
        }

        /// <summary>
        /// Добавляет изображение в указанном в layerHierarchyTree слое под NewLayerID ID
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            // When AddLayerParameters is null, an adjustment layer is added under NewLayerID and
            // no image is used. Otherwise the image goes to the overload that takes the
            // parameters. A null manager does nothing.
            if (AddLayerParameters == null)
                processingManager?.AddAdjustmentLayer(NewLayerID);
            else
                processingManager?.AddImageLayer(MiplImage, NewLayerID, AddLayerParameters);
        }
    }
}
