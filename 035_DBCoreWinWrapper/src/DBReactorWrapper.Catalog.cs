using System;
using System.Collections.Generic;
using dbcore;
using msclr.interop;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBReactorWrapper
    {
        /// <summary>
        /// Opens the catalog file, or starts a new catalog there when there is none; Close (or
        /// Dispose) writes it. Each helper holds a handle of its own on the reactor.
        /// </summary>
        public DBReactorWrapper(string catalogPath, int appMajorVersion)
        {
            _appMajorVersion = appMajorVersion;
            char* nativePath;
            using (new UnicodeStringMarshaler(&nativePath, catalogPath))
            {
                _dbReactor = new ReactorHandle(DBReactor.Open(nativePath, appMajorVersion));
            }
            _imageToPathLinker = new ImageToPathLinker(new ReactorHandle(_dbReactor));
            _foldersCreator = new FoldersCreator(new ReactorHandle(_dbReactor));
            _imageAttributesReactorWrapper = new ImageAttributesReactorWrapper(new ReactorHandle(_dbReactor));
            _favoriteAliasesReactor = new FavoriteAliasesReactor(new ReactorHandle(_dbReactor));
        }

        /// <summary>
        /// Catalogs a file or folder path given in Windows form; a path catalogued already is
        /// handed back.
        /// </summary>
        public DBPathWrapper AddPath(string windowsPath)
        {
            char* nativePath;
            using (new UnicodeStringMarshaler(&nativePath, PathConverter.ToUnix(windowsPath)))
            {
                return new DBPathWrapper(new PathHandle(_dbReactor.op_MemberSelection()->AddPath(nativePath)));
            }
        }

        /// <summary>
        /// The path catalogued under the id.
        /// </summary>
        public DBPathWrapper GetPath(long pathId)
        {
            return new DBPathWrapper(new PathHandle(_dbReactor.op_MemberSelection()->GetPath(pathId)));
        }

        /// <summary>
        /// Catalogs a folder given in Windows form as a ref folder, with its path.
        /// </summary>
        public DBFolderWithPath AddRefFolder(string windowsPath)
        {
            return _foldersCreator.CreateFolder(AddPath(windowsPath));
        }

        /// <summary>
        /// The catalog's ref folders with their paths, in the order they were added.
        /// </summary>
        public IList<DBFolderWithPath> SelectRefFolders()
        {
            DBReactor* reactor = _dbReactor.op_MemberSelection();
            int count = reactor->GetRefFolderCount();
            List<DBFolderWithPath> folders = new List<DBFolderWithPath>(count);
            for (int index = 0; index < count; index++)
            {
                DBRefFolderWrapper folder = new DBRefFolderWrapper(new RefFolderHandle(reactor->GetRefFolder(index)));
                folders.Add(new DBFolderWithPath(folder, GetPath(folder.PathId)));
            }
            return folders;
        }

        /// <summary>
        /// Adds an image under the guid. args is the id of the path of the image's file
        /// (DBPathWrapper.Id). The image comes with its user and EXIF attributes.
        /// </summary>
        public IDBImageWrapper AddImage(string guid, ValueType args)
        {
            long pathId = Convert.ToInt64(args);
            DBImageWrapper image;
            char* nativeGuid;
            using (new UnicodeStringMarshaler(&nativeGuid, guid))
            {
                image = new DBImageWrapper(new ImageHandle(_dbReactor.op_MemberSelection()->AddImage(nativeGuid, pathId)));
            }
            _imageToPathLinker.AddLink(image, pathId);
            _imageAttributesReactorWrapper.FetchImageAttributes(image);
            return image;
        }

        /// <summary>
        /// A query over all images of the catalog, to be narrowed with the query's own calls.
        /// </summary>
        public DBImageSelectWrapper CreateImageSelectQuery()
        {
            return new DBImageSelectWrapper(new ImgSelectQueryHandle(_dbReactor.op_MemberSelection()->CreateImgSelectQuery()));
        }

        /// <summary>
        /// Runs the query; the images come with their path ids and attributes.
        /// </summary>
        public IList<IDBImageWrapper> SelectImages(DBImageSelectWrapper query)
        {
            DBImgSelectQuery* nativeQuery = query.DBQuery.op_MemberSelection();
            int count = nativeQuery->Execute();
            List<IDBImageWrapper> images = new List<IDBImageWrapper>(count);
            for (int index = 0; index < count; index++)
            {
                DBImageWrapper image = new DBImageWrapper(new ImageHandle(nativeQuery->GetResult(index)));
                _imageToPathLinker.Link(image);
                _imageAttributesReactorWrapper.FetchImageAttributes(image);
                images.Add(image);
            }
            return images;
        }
    }
}
