using System;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// An image of the catalog with its attributes and the id of its path.
    /// </summary>
    public interface IDBImageWrapper
    {
        Int64 Id { get; }

        string Guid { get; }

        IDBUserImgAttribWrapper UserAttributes { get; set; }

        DBExivImgAttribWrapper ExivAttributes { get; set; }

        Int64 PathId { get; set; }

        void GetDBImagePtr(ref ImageHandle pPtr);
    }
}
