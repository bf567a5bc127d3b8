using System;
using std;
using dbcore;

public partial class DBCoreException : Exception
{
    /// <summary>
    /// Used where the message is already a managed string and no native exception object is
    /// involved.
    /// </summary>
    public DBCoreException(string message)
        : base(message)
    {

    }

    /// <summary>
    /// Creates a .NET exception object with a message built by the C++ peer
    /// </summary>
    /// <param name="dbEx">Pointer to the peer object</param>
    public unsafe DBCoreException(DBException* dbEx)
        : base(GetDBExceptionMessage(dbEx))
    {
        
    }

    /// <summary>
    /// Creates a .NET exception object with a message built by the C++ peer
    /// </summary>
    /// <param name="ex">Pointer to the peer object</param>
    public unsafe DBCoreException(exception* ex)
        : base(GetCommonExceptionMessage(ex))
    {
        
    }
}
