/*
 * Turns display of cold pixels on or off by forwarding the Show flag to SetShowColdPixels. A null
 * manager does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetShowColdPixelsOperation : ProcessingOperation
    {
        #region Properties

        public bool Show { get; set; }

        #endregion

        public SetShowColdPixelsOperation(bool show)
        {
            Show = show;
        }

        /// <summary>
        /// Ставит показ холодных точек корректировочного слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetShowColdPixels(Show);
        }
    }
}
