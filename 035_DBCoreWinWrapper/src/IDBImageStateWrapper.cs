namespace DBCoreWinWrapper
{
    /// <summary>
    /// An image history state of the catalog.
    /// </summary>
    public interface IDBImageStateWrapper
    {
        void GetImageHistoryState(ref ImageHistoryStateHandle rhs);
    }
}
