namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// The zoomed part of the image, told when the view starts and stops moving.
    /// </summary>
    public interface IPartImageModel
    {
        void ImageStartChange();

        void ImageStopChange();
    }
}
