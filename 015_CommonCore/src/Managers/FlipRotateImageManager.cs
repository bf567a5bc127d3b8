/*
 * Owns one FlipRotateInfo for an image and assigns it to the image storage's FlipRotateInfo at
 * construction. Rotations and flips change that object only. Callers run UpdateImageSize to
 * recompute the storage size and RaiseUIUpdate to notify the UI.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Managers
{
    public class FlipRotateImageManager
    {
        private IImageStorage _imageStorage;
        private IUIController _uiController;

        public FlipRotateImageManager(IImageStorage imageStorage, IUIController uiController)
        {
            FlipRotateInfo = new FlipRotateInfo();
            _imageStorage = imageStorage;
            _imageStorage.FlipRotateInfo = FlipRotateInfo;
            _uiController = uiController;
        }


        public FlipRotateInfo FlipRotateInfo { get; }


        public void RotateCW()
        {
            FlipRotateInfo.RotateImageCW();
        }

        public void RotateCCW()
        {
            FlipRotateInfo.RotateImageCCW();
        }

        public void UpdateImageSize()
        {
            _imageStorage.UpdateImageSize(FlipRotateInfo);
        }

        public void FlipVertical()
        {
            FlipRotateInfo.FlipImageVertical();
        }

        public void FlipHorizontal()
        {
            FlipRotateInfo.FlipImageHorizontal();
        }

        /// <summary>
        /// Updates the held instance in place; the property has no setter.
        /// </summary>
        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            FlipRotateInfo.SetFlipRotateInfo(flipRotateInfo);
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            FlipRotateInfo.SetFlipRotateInfo(imageOrientation);
        }

        public void RaiseUIUpdate()
        {
            _uiController.RaiseFlipRotateChanged(FlipRotateInfo);
        }
    }
}
