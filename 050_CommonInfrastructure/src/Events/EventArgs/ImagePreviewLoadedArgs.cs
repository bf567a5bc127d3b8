/*
 * Immutable payload that pairs an image-model identifier string with its loaded image and a
 * cancellation token. The constructor sets all three once and does not check for null.
 */
using System.Threading;
using MiplWrapper;

namespace Common.Infrastructure.Events.EventArgs
{
    public class ImagePreviewLoadedArgs
    {
        /// <summary>
        /// Uri объекта описывающего изображение.
        /// </summary>
        public string ImageModelGuid { get; }

        public IMiplImage MiplImage { get; }

        public CancellationToken CancellationToken { get; }

        public ImagePreviewLoadedArgs(string imageModelGuid, IMiplImage miplImage, CancellationToken cancellationToken)
        {
            ImageModelGuid = imageModelGuid;
            MiplImage = miplImage;
            CancellationToken = cancellationToken;
        }
    }
}
