using DBCoreWinWrapper;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// An image of the catalog with the user's marks on it.
    /// </summary>
    public interface IDAMImageModel
    {
        /// <summary>
        /// The upper-case GUID the catalog keeps the image under.
        /// </summary>
        string Guid { get; }

        /// <summary>
        /// The image file's path in Windows form.
        /// </summary>
        string FilePath { get; }

        string FileName { get; }

        int Rating { get; }

        ImageColorType Color { get; }

        ImageFlagType Flag { get; }

        bool IsTrashed { get; }

        /// <summary>
        /// The state of the image's edit history in use; null for an image never edited.
        /// </summary>
        IDBImageStateData CurrentState { get; }

        /// <summary>
        /// The size of the image file in pixels and in bytes; 0 until FillImageMetadata.
        /// </summary>
        int Width { get; }

        int Height { get; }

        long Size { get; }

        ImageAttributesModel ImageAttributesModel { get; }

        bool GetIsImageExist();

        /// <summary>
        /// False when the folder of the image file cannot be reached (a disk or share not there).
        /// </summary>
        bool GetIsPathAccessible();

        string GetFileName();

        ImagePathModel GetPath();

        /// <summary>
        /// Reads the file and camera details from the image file.
        /// </summary>
        void FillImageMetadata();

        /// <summary>
        /// Writes one user attribute (rating, colour, marker, trash...) to the catalog.
        /// </summary>
        void SetUserAttribute<T>(IAttributeValue<T> value);
    }
}
