// Stand-in for the native catalog database (DBCore): the rows of the catalog's tables, which the
// native objects point at.
using System.Collections.Generic;

namespace dbcore
{
    internal class ImageRecord
    {
        public long Id;
        public string Guid;
        public long PathId;
    }

    internal class PathRecord
    {
        public long Id;
        public string Path;
    }

    /// <summary>
    /// A row of attribute values by column, as user and EXIF attributes have.
    /// </summary>
    internal abstract class AttributeRecord
    {
        public long ImageId;

        public abstract bool TryGetValue(UserImgAttribColumn column, out long value);
    }

    internal class UserAttribRecord : AttributeRecord
    {
        public readonly long[] Values = new long[UserImgAttribColumn.LOST - UserImgAttribColumn.RATING + 1];

        public override bool TryGetValue(UserImgAttribColumn column, out long value)
        {
            value = Values[(int)column];
            return true;
        }
    }

    /// <summary>
    /// The stand-in reads no EXIF data from files, so an image's EXIF row holds only what was put
    /// in it.
    /// </summary>
    internal class ExivAttribRecord : AttributeRecord
    {
        public readonly Dictionary<UserImgAttribColumn, long> Values = new Dictionary<UserImgAttribColumn, long>();

        public override bool TryGetValue(UserImgAttribColumn column, out long value)
        {
            return Values.TryGetValue(column, out value);
        }
    }

    internal class FavoriteAliasRecord
    {
        public EntityType EntityType;
        public long EntityId;
    }

    /// <summary>
    /// Ref folders, filters and smart filters: the wrapper reads and sets their ids; a ref folder
    /// has its path, a filter the images it holds.
    /// </summary>
    internal class EntityRecord
    {
        public long Id;
        public long PathId;
        public readonly HashSet<long> ImageIds = new HashSet<long>();
    }

    /// <summary>
    /// A state of an image's edit history.
    /// </summary>
    internal class StateRecord
    {
        public string Guid;
        public string Name;
        public string Data;
        public string Hash;
        public bool IsOriginal;
        public string CropInfo;
        public long ImageOrientation;
        public readonly List<string> ResourcesNames = new List<string>();
    }

    /// <summary>
    /// An image's edit history: its states, oldest first, and the index of the one in use.
    /// </summary>
    internal class ImageStatesRecord
    {
        public readonly List<StateRecord> States = new List<StateRecord>();
        public long CurrentIndex;
    }
}
