using System;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// This class represents a DBFolder object combined with its pathID and its windows like path
    /// </summary>
    public class DBFolderWithPath : IDisposable
    {
        private DBPathWrapper _dbPath;
        private DBRefFolderWrapper _dbFolder;

        /// <summary>
        /// The DB Folder Entity of the current folder
        /// </summary>
        public DBRefFolderWrapper DBFolder
        {
            get { return _dbFolder; }
            set { _dbFolder = value; }
        }

        /// <summary>
        /// The DB Path Entity of the current folder. String access is possible with the _dbPath.Path property
        /// </summary>
        public DBPathWrapper DbPath
        {
            get { return _dbPath; }
            set { _dbPath = value; }
        }

        /// <summary>
        /// ctor. sets the parameters to the passed values
        /// </summary>
        /// <param name="dbFolder">the folderObject</param>
        /// <param name="dbPath">the path object</param>
        public DBFolderWithPath(DBRefFolderWrapper dbFolder, DBPathWrapper dbPath)
        {
            _dbFolder = dbFolder;
            _dbPath = dbPath;
        }

        private void Destruct()
        {
            _dbFolder = null;
            _dbPath = null;
        }

        /// <summary>
        /// Nulls the references so later access through the properties returns null; no native
        /// handle is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                _dbFolder = null;
                _dbPath = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
