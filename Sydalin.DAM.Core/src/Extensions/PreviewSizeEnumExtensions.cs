using System.Drawing;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Extensions
{
    public static class PreviewSizeEnumExtensions
    {
        /// <summary>
        /// The box a preview of this size is fitted into; a smaller image is not enlarged.
        /// </summary>
        public static Size GetPixelSize(this PreviewSizeEnum size)
        {
            switch (size)
            {
                case PreviewSizeEnum.Min:
                    return new Size(256, 256);
                case PreviewSizeEnum.DBSmall:
                    return new Size(512, 512);
                default:
                    return new Size(2048, 2048);
            }
        }
    }
}
