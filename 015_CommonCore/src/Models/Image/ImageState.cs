using Common.Core.Interfaces;

namespace Common.Core.Models.Image
{
    public class ImageState : IImageState
    {
    }
}
