namespace Common.Core.Interfaces
{
    /// <summary>
    /// Flips and rotates the image of a document.
    /// </summary>
    public interface IFlipRotateImageService
    {
        bool GetCanRotateCCW();

        bool GetCanRotateCW();

        bool GetCanFlip();

        void RotateCW(IImageDocument document);

        void RotateCCW(IImageDocument document);

        void FlipVertical(IImageDocument document);

        void FlipHorizontal(IImageDocument document);
    }
}
