// Stand-in for the native catalog database (DBCore): the kinds of catalog entities.
namespace dbcore
{
    public enum EntityType
    {
        NO_TYPE,
        IMAGE,
        PATH,
        REF_FOLDER,
        RESOURCE,
        FILTER,
        TAG,
        SMART_FILTER,
        USER_IMG_ATTRIB,
        EXIV_IMG_ATTRIB,
        IMG_HISTORY_STATE,
        REF_FOLDER_ATTRIB,
        FILTER_ATTRIB,
        SMART_FILTER_ATTRIB,
        FAVORITE_ALIAS,
        VOLUME,
        PREVIEW
    }
}
