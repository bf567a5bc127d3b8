using System;

namespace Common.UserControls.Consts
{
    /// <summary>
    /// Delays of the controls' timers.
    /// </summary>
    public static class UITimingConsts
    {
        /// <summary>
        /// How often a dragged gradient tool sends a preview of the gradient to the document.
        /// </summary>
        public static readonly TimeSpan GradientToolPreviewUpdate = TimeSpan.FromMilliseconds(100);
    }
}
