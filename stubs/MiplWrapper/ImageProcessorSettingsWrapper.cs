// Stand-in for the native image engine's render settings.
using System.Drawing;

namespace MiplWrapper
{
    public class ImageProcessorSettingsWrapper
    {
        public Rectangle ProcessingROI { get; set; }

        public Size ProcessingSize { get; set; }

        public Rectangle FinalRect { get; set; }

        public bool IsApplyCrop { get; set; }

        public bool IsExportMode { get; set; }

        public bool IsLensCorrectionPreview { get; set; }

        public bool IsPreviewQuality { get; set; }

        public bool IsUseCache { get; set; }
    }
}
