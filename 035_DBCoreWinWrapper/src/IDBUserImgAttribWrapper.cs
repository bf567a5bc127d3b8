namespace DBCoreWinWrapper
{
    /// <summary>
    /// The user attributes of an image (rating, colour, trash, marker, trashed date, lost) and the
    /// query clauses made from them.
    /// </summary>
    public interface IDBUserImgAttribWrapper
    {
        int Rating { get; }

        int Color { get; }

        bool Trash { get; }

        int Marker { get; }

        long TrashedDate { get; }

        bool Lost { get; }

        void SetValue<T>(IAttributeValue<T> value);

        void GetDBAttribPtr(ref UserAttribHandle pPtr);

        DBClauseWrapper GetClause(UserAttributeColumnNameEnum columnName);

        DBClauseWrapper SelectMin(UserAttributeColumnNameEnum columnNameEnum);

        DBClauseWrapper SelectMax(UserAttributeColumnNameEnum columnNameEnum);
    }
}
