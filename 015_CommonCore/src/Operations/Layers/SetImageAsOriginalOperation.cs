/*
 * Hands a MiplImageData to SetImageAsOriginal. A null manager does nothing.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
   internal class SetImageAsOriginalOperation : ProcessingOperation
   {
        public MiplImageData MiplImageData { get; set; }

        public SetImageAsOriginalOperation(MiplImageData miplImageData)
        {
            MiplImageData = miplImageData;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageAsOriginal(MiplImageData);
        }
    }
}
