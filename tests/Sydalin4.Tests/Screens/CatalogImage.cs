/*
 * Catalog image backed only by a file path: rating, colour, flag and trash state are fixed, width,
 * height and size come from its attributes model, and that model is filled by an action run when
 * FillImageMetadata is called.
 */
using System;
using System.IO;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin4.Tests.Screens
{
    /// <summary>
    /// A catalog image whose file details are read on first need, as the catalog's image reads
    /// them from its file.
    /// </summary>
    internal class CatalogImage : IDAMImageModel
    {
        private readonly Action<ImageAttributesModel> _fill;

        public CatalogImage(string filePath, Action<ImageAttributesModel> fill = null)
        {
            FilePath = filePath;
            // Without a fill action, the default fills the attributes with zero and null values.
            _fill = fill ?? (attributes => attributes.Fill(0, 0, 0, null, null));
        }

        /// <summary>
        /// Each instance gets a new upper-case GUID, so two images of the same file stay distinct.
        /// </summary>
        public string Guid { get; } = System.Guid.NewGuid().ToString().ToUpperInvariant();
        public string FilePath { get; }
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
        /// <summary>
        /// The file is checked on each call, so a later deletion is seen at once.
        /// </summary>
        public bool GetIsImageExist() => File.Exists(FilePath);
        public bool GetIsPathAccessible() => Directory.Exists(Path.GetDirectoryName(FilePath));
        public string GetFileName() => FileName;
        public ImagePathModel GetPath() => new ImagePathModel(FilePath);
        public void FillImageMetadata() => _fill(ImageAttributesModel);
        public void SetUserAttribute<T>(IAttributeValue<T> value) { }
    }
}
