namespace DBCoreWinWrapper
{
    public partial class FoldersCreator
    {
        internal FoldersCreator(ReactorHandle dbReactor)
        {
            _dbReactor = dbReactor;
        }
    }
}
