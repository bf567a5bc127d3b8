using System.Drawing;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Crop geometry of an image.
    /// </summary>
    public interface ICropAdjustment
    {
        Size CropSize { get; set; }

        Point CropCenter { get; set; }

        Point CropLocation { get; set; }

        double CropAngle { get; set; }

        ICropAdjustment Copy();
    }
}
