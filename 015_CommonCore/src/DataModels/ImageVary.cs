/*
 * Holds one render output that is either a mask array or a bitmap, together with the processed and
 * update rectangles and optional flip/rotate info. The bitmap can be supplied up front or produced
 * lazily: GetImage asks MiplImage for data at ResultSize, applies any stored flip/rotate info and
 * caches the result. MiplImage and ResultSize must therefore be set before Image or CreateBitmap
 * is first used. FlipRotateImage either stores info for that later build or transforms the cached
 * bitmap at once.
 */
using System.Drawing;

using Common.Core.Models;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;

using Media = System.Windows.Media;

using MiplWrapper;

namespace Common.Core.DataModels
{
    public class ImageVary
    {
        public float[][] ImageMask
        {
            get { return _imageMask; }
            internal set { _imageMask = value; }
        }
        public bool IsMaskRender
        {
            get { return _isMaskRender; }
            internal set { _isMaskRender = value; }
        }
        public Rectangle ProcessedRect
        {
            get { return _processedRect; }
        }
        public Rectangle UpdateRect
        {
            get { return _updateRect; }
        }
        public Size ResultSize { get; set; }
        public MiplGLImage GLImage { get; set; }
        public MiplGLImageMask GLImageMask { get; set; }
        public MiplImageData MiplImage { get; set; }

        protected FlipRotateInfo _flipRotateInfo { get; private set; }

        /// <summary>
        /// GetRotationAngle and GetFlipRotate read _flipRotateInfo directly, so they need an
        /// instance built with flip info or given it through FlipRotateImage before a bitmap
        /// existed.
        /// </summary>
        public RotationAngle GetRotationAngle()
        {
            return _flipRotateInfo.Angle;
        }

        public bool IsLowResolution { get; private set; }

        public void GetFlipRotate(ref RotationAngle angle, ref bool hFlip, ref bool vFlip)
        {
            angle = _flipRotateInfo.Angle;
            hFlip = _flipRotateInfo.FlipHorizontal;
            vFlip = _flipRotateInfo.FlipVertical;
        }

        /// <summary>
        /// Mask constructor: no bitmap and no flip info; the mask array is kept by reference.
        /// </summary>
        public ImageVary(float[][] maskSource, bool isMaskRender, Rectangle processedRect, Rectangle updateRect)
        {
            _imageMask = null;
            _imageMask = maskSource;
            _isMaskRender = isMaskRender;
            _processedRect = processedRect;
            _updateRect = updateRect;
            IsLowResolution = false;
        }

        public ImageVary(Media.Imaging.BitmapSource source, Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null)
        {
            _image = source;
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = false;
        }

        public Media.Imaging.BitmapSource Image
        {
            get
            {
                if (_image != null)
                {
                    return _image;
                }
                return GetImage();
            }
        }

        /// <summary>
        /// Lazy constructor: no bitmap yet, so Image builds one on first access.
        /// </summary>
        public ImageVary(Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null, bool isLowResolution = false)
        {
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = isLowResolution;
        }

        /// <summary>
        /// Forces the lazy build; the bitmap stays cached for later Image reads.
        /// </summary>
        public void CreateBitmap()
        {
            GetImage();
        }

        public void FlipRotateImage(FlipRotateInfo flipRotateInfo)
        {
            // With no bitmap yet, the info is only stored and replaces any earlier info; once a
            // bitmap exists it is transformed immediately and _flipRotateInfo keeps its previous
            // value.
            if (_image == null)
            {
                _flipRotateInfo = flipRotateInfo;
            }
            else
            {
                _image = FlipRotateHelper.ApplyFlipRotateTransform(_image, flipRotateInfo);
            }
        }

        private Media.Imaging.BitmapSource GetImage()
        {
            if (_image != null)
            {
                return _image;
            }

            // If MiplImage is null or returns no data, nothing is cached and the next call tries
            // again.
            Media.Imaging.BitmapSource tmp = MiplImage?.GetImage(ResultSize).GetData();
            if (tmp != null)
            {
                if (_flipRotateInfo != null)
                {
                    tmp = FlipRotateHelper.ApplyFlipRotateTransform(tmp, _flipRotateInfo);
                }
                _image = tmp;
            }
            return _image;
        }

        protected Media.Imaging.BitmapSource _image;
        protected float[][] _imageMask;
        protected bool _isMaskRender;
        protected Rectangle _processedRect;
        protected Rectangle _updateRect;
    }
}
