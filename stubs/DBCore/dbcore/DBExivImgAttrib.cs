// Stand-in for the native catalog database (DBCore): the EXIF attributes of an image.
namespace dbcore
{
    public struct DBExivImgAttrib
    {
        internal int _id;
    }
}
