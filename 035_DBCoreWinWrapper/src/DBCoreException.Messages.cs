/*
 * Makes managed message strings from the text that each native exception's what() points to.
 */
using std;
using dbcore;

public partial class DBCoreException
{
    private static unsafe string GetDBExceptionMessage(DBException* dbEx)
    {
        return new string(dbEx->what());
    }

    private static unsafe string GetCommonExceptionMessage(exception* ex)
    {
        return new string(ex->what());
    }
}
