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

        bool GetIsImageExist();

        /// <summary>
        /// Writes one user attribute (rating, colour, marker, trash...) to the catalog.
        /// </summary>
        void SetUserAttribute<T>(IAttributeValue<T> value);
    }
}
