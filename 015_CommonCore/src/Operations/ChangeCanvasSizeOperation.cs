/*
 * When the queue runs it, this operation passes the stored old canvas size and layer list to the
 * manager's ChangeCanvasSize; with a null manager it does nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    internal class ChangeCanvasSizeOperation : ProcessingOperation
    {
        private readonly Size _oldCanvasSize;
        private readonly List<ILayer> _layers;

        public ChangeCanvasSizeOperation(Size oldCanvasSize, List<ILayer> layers)
        {
            _oldCanvasSize = oldCanvasSize;
            _layers = layers;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ChangeCanvasSize(_oldCanvasSize, _layers);
        }
    }
}
