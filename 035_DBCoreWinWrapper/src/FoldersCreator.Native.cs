namespace DBCoreWinWrapper
{
    public unsafe partial class FoldersCreator
    {
        internal FoldersCreator(ReactorHandle dbReactor)
        {
            _dbReactor = dbReactor;
        }

        /// <summary>
        /// Catalogs the folder at the path as a ref folder; the folder of a path catalogued
        /// already is handed back.
        /// </summary>
        internal DBFolderWithPath CreateFolder(DBPathWrapper path)
        {
            RefFolderHandle folder = new RefFolderHandle(_dbReactor.op_MemberSelection()->AddRefFolder(path.path.GetPointer()));
            return new DBFolderWithPath(new DBRefFolderWrapper(folder), path);
        }
    }
}
