/*
 * Gets the current cropped image, extracts its BitmapSource through GetImage().GetData(), and
 * passes that to the callback. A null callback is skipped.
 */
using Common.Core.Interfaces;
using System;
using System.Windows.Media.Imaging;

namespace Common.Core.Operations.Layers
{
   public class PrintOperation : ProcessingOperation
   {
        private Action<BitmapSource> _callback;

        public PrintOperation(Action<BitmapSource> callback)
        {
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            var bitmapSource = processingManager.GetCurrentCroppedImage().GetImage().GetData();
            _callback?.Invoke(bitmapSource);
        }
    }
}
