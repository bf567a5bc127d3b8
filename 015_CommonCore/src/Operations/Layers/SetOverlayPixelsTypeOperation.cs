/*
 * Sends the chosen OverlayPixelsTypeEnum to SetOverlayPixelsType. A null manager makes this a
 * no-op.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetOverlayPixelsTypeOperation : ProcessingOperation
    {
        public OverlayPixelsTypeEnum OverlayPixelsType { get; set; }

        public SetOverlayPixelsTypeOperation(OverlayPixelsTypeEnum pixelsType)
        {
            OverlayPixelsType = pixelsType;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetOverlayPixelsType(OverlayPixelsType);
        }
    }
}
