/*
 * Translates entity kinds in both directions between the native dbcore EntityType enum and the
 * wrapper's DBEntityType enum. Each method is a switch over the same 17 kinds, and the two tables
 * are exact inverses, so converting a value one way and back returns the original. Any value
 * outside those 17 throws NotSupportedException instead of passing through, including an integer
 * cast to either enum.
 */
using System;
using dbcore;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The class has no access modifier, so it is internal: only code in this assembly, such as
    /// DBFavoriteAliasWrapper.EntityType, can call it.
    /// </summary>
    class DBEntityConverter
    {
        /// <summary>
        /// Maps native kinds to wrapper kinds. The names match apart from case and underscores,
        /// except FAVORITE_ALIAS, which becomes EntityFavoriteAlias.
        /// </summary>
        internal static DBEntityType ToDBEntityType(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.NO_TYPE:
                    return DBEntityType.NoType;
                case EntityType.IMAGE:
                    return DBEntityType.Image;
                case EntityType.PATH:
                    return DBEntityType.Path;
                case EntityType.REF_FOLDER:
                    return DBEntityType.RefFolder;
                case EntityType.RESOURCE:
                    return DBEntityType.Resource;
                case EntityType.FILTER:
                    return DBEntityType.Filter;
                case EntityType.TAG:
                    return DBEntityType.Tag;
                case EntityType.SMART_FILTER:
                    return DBEntityType.SmartFilter;
                case EntityType.USER_IMG_ATTRIB:
                    return DBEntityType.UserImgAttrib;
                case EntityType.EXIV_IMG_ATTRIB:
                    return DBEntityType.ExivImgAttrib;
                case EntityType.IMG_HISTORY_STATE:
                    return DBEntityType.ImgHistoryState;
                case EntityType.REF_FOLDER_ATTRIB:
                    return DBEntityType.RefFolderAttrib;
                case EntityType.FILTER_ATTRIB:
                    return DBEntityType.FilterAttrib;
                case EntityType.SMART_FILTER_ATTRIB:
                    return DBEntityType.SmartFilterAttrib;
                // This is the one pair whose names differ beyond casing. ToEntityType must map
                // EntityFavoriteAlias back here, or the round trip breaks.
                case EntityType.FAVORITE_ALIAS:
                    return DBEntityType.EntityFavoriteAlias;
                case EntityType.VOLUME:
                    return DBEntityType.Volume;
                case EntityType.PREVIEW:
                    return DBEntityType.Preview;
                // Reached for any unlisted value. The message names this method, so the exception
                // text shows which direction failed.
                default:
                    throw new NotSupportedException("Not supported entity type in [DBCoreWinWrapper::DBEntityConverter::ToDBEntityType()]");
            }
        }

        /// <summary>
        /// Reverse table of ToDBEntityType. The case order differs from that method, which makes no
        /// difference to a switch, but each mapping must mirror the other method. Example:
        /// DBEntityType.Volume gives EntityType.VOLUME, and ToDBEntityType turns that back into
        /// Volume.
        /// </summary>
        internal static EntityType ToEntityType(DBEntityType dbEntityType)
        {
            switch (dbEntityType)
            {
                case DBEntityType.NoType:
                    return EntityType.NO_TYPE;
                case DBEntityType.Image:
                    return EntityType.IMAGE;
                case DBEntityType.Path:
                    return EntityType.PATH;
                case DBEntityType.RefFolder:
                    return EntityType.REF_FOLDER;
                case DBEntityType.Resource:
                    return EntityType.RESOURCE;
                case DBEntityType.Filter:
                    return EntityType.FILTER;
                case DBEntityType.Tag:
                    return EntityType.TAG;
                case DBEntityType.SmartFilter:
                    return EntityType.SMART_FILTER;
                case DBEntityType.UserImgAttrib:
                    return EntityType.USER_IMG_ATTRIB;
                case DBEntityType.ExivImgAttrib:
                    return EntityType.EXIV_IMG_ATTRIB;
                case DBEntityType.ImgHistoryState:
                    return EntityType.IMG_HISTORY_STATE;
                case DBEntityType.RefFolderAttrib:
                    return EntityType.REF_FOLDER_ATTRIB;
                case DBEntityType.EntityFavoriteAlias:
                    return EntityType.FAVORITE_ALIAS;
                case DBEntityType.FilterAttrib:
                    return EntityType.FILTER_ATTRIB;
                case DBEntityType.SmartFilterAttrib:
                    return EntityType.SMART_FILTER_ATTRIB;
                case DBEntityType.Volume:
                    return EntityType.VOLUME;
                case DBEntityType.Preview:
                    return EntityType.PREVIEW;
                // Same NotSupportedException rule as ToDBEntityType, with this method named in the
                // message.
                default:
                    throw new NotSupportedException("Not supported entity type in [DBCoreWinWrapper::DBEntityConverter::ToEntityType()]");
            }
        }
    }
}
