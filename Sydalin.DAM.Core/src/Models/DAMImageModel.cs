using System.IO;
using DBCoreWinWrapper;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// Reads the marks from the catalog image's user attributes, so a mark set is read back as the
    /// catalog holds it.
    /// </summary>
    public class DAMImageModel : IDAMImageModel
    {
        private readonly IDBImageWrapper _dbImage;

        public DAMImageModel(IDBImageWrapper dbImage, string filePath)
        {
            _dbImage = dbImage;
            FilePath = filePath;
        }

        public string Guid => _dbImage.Guid;

        public string FilePath { get; }

        /// <summary>
        /// The part after the last backslash of the Windows form path.
        /// </summary>
        public string FileName => FilePath.Substring(FilePath.LastIndexOf('\\') + 1);

        public int Rating => _dbImage.UserAttributes.Rating;

        public ImageColorType Color => (ImageColorType)_dbImage.UserAttributes.Color;

        /// <summary>
        /// The flag is kept in the marker column.
        /// </summary>
        public ImageFlagType Flag => (ImageFlagType)_dbImage.UserAttributes.Marker;

        public bool IsTrashed => _dbImage.UserAttributes.Trash;

        public bool GetIsImageExist()
        {
            return File.Exists(FilePath);
        }

        public void SetUserAttribute<T>(IAttributeValue<T> value)
        {
            _dbImage.UserAttributes.SetValue(value);
        }
    }
}
