/*
 * Wraps the DB context's reactor behind IDBManager and turns the reactor's image wrappers into
 * DAMImageModel objects that carry their file path and the edit state in use. Each reactor call
 * runs inside the one lock, so the import's worker thread and the UI thread reach the reactor one
 * at a time. OpenCatalog has to come first, because until then the context has no reactor.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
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
        private readonly IExifLoader _exifLoader;
        /// <summary>
        /// The single lock shared by every method that reaches the context or reactor; it also
        /// covers the state reads that CreateImageModel makes.
        /// </summary>
        private readonly object _sync = new object();

        public DBManager(DBContext context, IExifLoader exifLoader)
        {
            _context = context;
            _exifLoader = exifLoader;
        }

        /// <summary>
        /// Read without the lock; true from OpenCatalog until CloseCatalog leaves the context
        /// without a reactor.
        /// </summary>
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
                // The path is added first because its id is needed; an image the catalog already
                // holds for that path is reused, and only when the query finds none is a new one
                // added, so adding the same file twice gives the same catalogued image.
                DBPathWrapper path = reactor.AddPath(filePath);
                IDBImageWrapper image = reactor.SelectImages(reactor.CreateImageSelectQuery().Path(path)).FirstOrDefault()
                                        ?? reactor.AddImage(path.Id);
                // The model's path is taken from the stored path's Windows form, not from filePath
                // as given.
                return CreateImageModel(reactor, image, path.Path.WinPath);
            }
        }

        public IList<IDAMImageModel> GetImages()
        {
            lock (_sync)
            {
                DBReactorWrapper reactor = _context.Reactor;
                // For each image this makes one more path read by PathId and one state read inside
                // CreateImageModel, all under the same lock.
                return reactor.SelectImages(reactor.CreateImageSelectQuery())
                    .Select(image => (IDAMImageModel)CreateImageModel(reactor, image, reactor.GetPath(image.PathId).Path.WinPath))
                    .ToList();
            }
        }

        public IList<IDBImageStateData> GetImageStates(IDAMImageModel image, out long currentStateIndex)
        {
            lock (_sync)
            {
                // The cast means only a DAMImageModel made here is accepted; any other
                // IDAMImageModel throws InvalidCastException.
                return _context.Reactor.GetImageStates(((DAMImageModel)image).DBImage, out currentStateIndex);
            }
        }

        public void SetImageStates(IDAMImageModel image, IList<IDBImageStateData> states, long currentStateIndex)
        {
            DAMImageModel imageModel = (DAMImageModel)image;
            // The wrappers are made outside the lock and disposed in the finally block, whether or
            // not the reactor call throws.
            List<DBImageStateWrapper> stateWrappers = states.Select(state => new DBImageStateWrapper(state)).ToList();
            try
            {
                lock (_sync)
                {
                    _context.Reactor.SetImageStates(new SetImageStatesDTO(imageModel.DBImage, stateWrappers, currentStateIndex));
                }
            }
            finally
            {
                stateWrappers.ForEach(state => state.Dispose());
            }

            // CurrentState is set only after the write succeeds. With 3 states, index 2 gives
            // states[2]; an empty list from ResetAdjustment gives -1 (Count - 1) and so null.
            imageModel.CurrentState = currentStateIndex >= 0 && currentStateIndex < states.Count ? states[(int)currentStateIndex] : null;
        }

        /// <summary>
        /// The model comes with the state of its edit history in use.
        /// </summary>
        private DAMImageModel CreateImageModel(DBReactorWrapper reactor, IDBImageWrapper image, string filePath)
        {
            // The same range check as in SetImageStates: an image never edited gets -1 from the
            // reactor and its model gets a null CurrentState.
            IList<IDBImageStateData> states = reactor.GetImageStates(image, out long currentStateIndex);
            return new DAMImageModel(image, filePath, _exifLoader)
            {
                CurrentState = currentStateIndex >= 0 && currentStateIndex < states.Count ? states[(int)currentStateIndex] : null
            };
        }
    }
}
