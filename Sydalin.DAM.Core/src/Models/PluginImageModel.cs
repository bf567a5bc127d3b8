/*
 * Represents an image file that belongs to no catalog. Rating, colour, flag and trash are fixed
 * defaults, CurrentState is null, and SetUserAttribute discards its input, so nothing set on the
 * model is stored. Width, Height and Size read the attributes model, so they stay 0 until
 * FillImageMetadata runs.
 */
using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using DBCoreWinWrapper;
using Sydalin.DAM.Infrastructure.Enums;
using Unity;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// The image a host hands over in plugin mode: a file in no catalog, never edited, whose marks
    /// are not kept.
    /// </summary>
    public class PluginImageModel : IDAMImageModel
    {
        public PluginImageModel(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Generated once per instance, so two models for the same file get different Guids. It is
        /// upper-cased to match the form the catalog uses.
        /// </summary>
        public string Guid { get; } = System.Guid.NewGuid().ToString().ToUpperInvariant();

        public string FilePath { get; }

        /// <summary>
        /// This uses Path.GetFileName rather than cutting at the last backslash as the catalog
        /// model does. On Windows it also splits on forward slashes.
        /// </summary>
        public string FileName => Path.GetFileName(FilePath);

        public int Rating => 0;

        public ImageColorType Color => ImageColorType.UnColored;

        public ImageFlagType Flag => ImageFlagType.Unmarked;

        public bool IsTrashed => false;

        public IDBImageStateData CurrentState => null;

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

        public void FillImageMetadata()
        {
            var fileInfo = new FileInfo(FilePath);
            // The EXIF loader is resolved from the container on every call. The camera model is
            // passed as null and FillExposure is never called, so lens and exposure values keep
            // their defaults.
            System.Drawing.Size size = IOContainer.Instance.Resolve<IExifLoader>().GetImageSize(FilePath);
            ImageAttributesModel.Fill(size.Width, size.Height, fileInfo.Length, fileInfo.LastWriteTime, null);
        }

        /// <summary>
        /// Left empty because the marks are not kept. No change notification is raised, since this
        /// class does not implement INotifyPropertyChanged.
        /// </summary>
        public void SetUserAttribute<T>(IAttributeValue<T> value)
        {
        }
    }
}
