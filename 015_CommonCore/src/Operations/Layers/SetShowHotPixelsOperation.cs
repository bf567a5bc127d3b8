/*
 * Turns display of hot pixels on or off by forwarding the Show flag to SetShowHotPixels. A null
 * manager does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetShowHotPixelsOperation : ProcessingOperation
    {
        #region Properties

        public bool Show { get; set; }

        #endregion

        public SetShowHotPixelsOperation(bool show)
        {
            Show = show;
        }

        /// <summary>
        /// Ставит показ горячих точек корректировочного слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetShowHotPixels(Show);
        }
    }
}
