// Stand-in for the native catalog database (DBCore): the columns of the user image attributes.
namespace dbcore
{
    public enum UserImgAttribColumn
    {
        RATING,
        COLOR,
        TRASH,
        MARKER,
        TRASHED_DATE,
        LOST
    }
}
