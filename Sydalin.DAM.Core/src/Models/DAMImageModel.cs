using System.ComponentModel;
using System.IO;
using Common.Core.Interfaces;
using DBCoreWinWrapper;
using MiplWrapper;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// Reads the marks from the catalog image's user attributes, so a mark set is read back as the
    /// catalog holds it; the gallery showing them is told when one is set.
    /// </summary>
    public class DAMImageModel : IDAMImageModel, INotifyPropertyChanged
    {
        private readonly IExifLoader _exifLoader;

        public DAMImageModel(IDBImageWrapper dbImage, string filePath, IExifLoader exifLoader)
        {
            DBImage = dbImage;
            FilePath = filePath;
            _exifLoader = exifLoader;
        }

        /// <summary>
        /// The catalog's image, for the manager that reads and writes its states.
        /// </summary>
        internal IDBImageWrapper DBImage { get; }

        public string Guid => DBImage.Guid;

        public string FilePath { get; }

        /// <summary>
        /// The part after the last backslash of the Windows form path.
        /// </summary>
        public string FileName => FilePath.Substring(FilePath.LastIndexOf('\\') + 1);

        public int Rating => DBImage.UserAttributes.Rating;

        public ImageColorType Color => (ImageColorType)DBImage.UserAttributes.Color;

        /// <summary>
        /// The flag is kept in the marker column.
        /// </summary>
        public ImageFlagType Flag => (ImageFlagType)DBImage.UserAttributes.Marker;

        public bool IsTrashed => DBImage.UserAttributes.Trash;

        public IDBImageStateData CurrentState { get; internal set; }

        public int Width => ImageAttributesModel.Width;

        public int Height => ImageAttributesModel.Height;

        public long Size => ImageAttributesModel.Size;

        public ImageAttributesModel ImageAttributesModel { get; } = new ImageAttributesModel();

        public bool GetIsImageExist()
        {
            return File.Exists(FilePath);
        }

        public bool GetIsPathAccessible()
        {
            return Directory.Exists(Path.GetDirectoryName(FilePath));
        }

        public string GetFileName()
        {
            return FileName;
        }

        public ImagePathModel GetPath()
        {
            return new ImagePathModel(FilePath);
        }

        /// <summary>
        /// A missing file leaves every detail empty.
        /// </summary>
        public void FillImageMetadata()
        {
            FileInfo fileInfo = new FileInfo(FilePath);
            if (!fileInfo.Exists)
            {
                ImageAttributesModel.Fill(0, 0, 0, null, null);
                return;
            }

            System.Drawing.Size size = _exifLoader.GetImageSize(FilePath);
            ExifDataWrapper exif = _exifLoader.ReadMetadata(FilePath);
            ImageAttributesModel.Fill(size.Width, size.Height, fileInfo.Length, fileInfo.LastWriteTime, exif?.CameraModel);
            if (exif != null)
            {
                ImageAttributesModel.FillExposure(exif.LensModel, exif.IsoSpeed, exif.FNumber, exif.ExposureBias, exif.FocalLength, exif.ExposureTime);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Any mark may have changed, so all are announced.
        /// </summary>
        public void SetUserAttribute<T>(IAttributeValue<T> value)
        {
            DBImage.UserAttributes.SetValue(value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
