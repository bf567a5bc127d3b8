namespace Cropping.Enums
{
    /// <summary>
    /// The handle of the crop frame being dragged; Outside when none is.
    /// </summary>
    public enum PointPositionEnum
    {
        Outside,
        TopLeft,
        TopMiddle,
        TopRight,
        MiddleLeft,
        MiddleRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }
}
