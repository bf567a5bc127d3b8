/*
 * Builds an image query wrapper that stores the given handle.
 */
namespace DBCoreWinWrapper
{
    public partial class DBImageSelectWrapper
    {
        internal DBImageSelectWrapper(ImgSelectQueryHandle query)
        {
            DBQuery = query;
        }
    }
}
