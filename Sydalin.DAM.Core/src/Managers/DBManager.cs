using System.Collections.Generic;
using System.Linq;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Reads and adds the catalog's folders and images through the reactor of the context. The
    /// import runs off the UI thread, so every call holds the lock.
    /// </summary>
    public class DBManager : IDBManager
    {
        private readonly DBContext _context;
        private readonly object _sync = new object();

        public DBManager(DBContext context)
        {
            _context = context;
        }

        public bool IsCatalogOpened => _context.Reactor != null;

        public void OpenCatalog(string catalogPath)
        {
            lock (_sync)
            {
                _context.Open(catalogPath);
            }
        }

        public void CloseCatalog()
        {
            lock (_sync)
            {
                _context.Close();
            }
        }

        public DBFolderWithPath AddFolder(string folderPath)
        {
            lock (_sync)
            {
                return _context.Reactor.AddRefFolder(folderPath);
            }
        }

        public IList<DBFolderWithPath> GetFolders()
        {
            lock (_sync)
            {
                return _context.Reactor.SelectRefFolders();
            }
        }

        public IDAMImageModel AddImage(string filePath)
        {
            lock (_sync)
            {
                DBReactorWrapper reactor = _context.Reactor;
                DBPathWrapper path = reactor.AddPath(filePath);
                IDBImageWrapper image = reactor.SelectImages(reactor.CreateImageSelectQuery().Path(path)).FirstOrDefault()
                                        ?? reactor.AddImage(path.Id);
                return new DAMImageModel(image, path.Path.WinPath);
            }
        }

        public IList<IDAMImageModel> GetImages()
        {
            lock (_sync)
            {
                DBReactorWrapper reactor = _context.Reactor;
                return reactor.SelectImages(reactor.CreateImageSelectQuery())
                    .Select(image => (IDAMImageModel)new DAMImageModel(image, reactor.GetPath(image.PathId).Path.WinPath))
                    .ToList();
            }
        }
    }
}
