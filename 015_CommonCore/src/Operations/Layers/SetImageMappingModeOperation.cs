using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetImageMappingModeOperation : ProcessingOperation
    {
        public ImageMappingModes ImageMappingMode { get; set; }

        public uint LayerId { get; set; }

        /// <summary>
        /// This applies to inner transformation.
        /// If it's true then transformation image will be cropped with 
        /// unrotated crop rect.
        /// </summary>
        public bool IgnoreRotation { get; set; }

        public SetImageMappingModeOperation(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            LayerId = layerId;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // IgnoreRotation goes along with the mode, so both settings take effect in one call.
            processingManager?.SetImageMappingMode(LayerId, ImageMappingMode, IgnoreRotation);
        }
    }
}
