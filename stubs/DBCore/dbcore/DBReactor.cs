// Stand-in for the native catalog database (DBCore): the reactor, the open catalog that entities
// are added to and read from. Close writes the catalog to its file.
using System.Collections.Generic;
using System.Linq;
using std;

namespace dbcore
{
    public unsafe struct DBReactor
    {
        internal int _id;

        private Catalog Catalog
        {
            get { return NativeObjects.Get<Catalog>(_id); }
        }

        /// <summary>
        /// Opens the catalog file, or starts a new catalog there when there is no file yet.
        /// </summary>
        public static NativeReactorRef Open(char* catalogPath, int appMajorVersion)
        {
            return NativeObjects.Share<NativeReactorRef, DBReactor>(dbcore.Catalog.Open(new string(catalogPath), appMajorVersion));
        }

        public void Close()
        {
            Catalog.Save();
        }

        /// <summary>
        /// A catalog keeps one entry a path: an already catalogued path is handed back.
        /// </summary>
        public PathSharedPtr AddPath(char* path)
        {
            string text = new string(path);
            Catalog catalog = Catalog;
            foreach (PathRecord existing in catalog.Paths.Values)
            {
                if (existing.Path == text)
                {
                    return NativeObjects.Share<PathSharedPtr, DBPath>(existing);
                }
            }
            PathRecord record = new PathRecord { Id = catalog.NextId(), Path = text };
            catalog.Paths.Add(record.Id, record);
            return NativeObjects.Share<PathSharedPtr, DBPath>(record);
        }

        public PathSharedPtr GetPath(long pathId)
        {
            return NativeObjects.Share<PathSharedPtr, DBPath>(Catalog.Paths[pathId]);
        }

        /// <summary>
        /// A catalog keeps one ref folder a path: the folder of an already catalogued path is
        /// handed back.
        /// </summary>
        public RefFolderSharedPtr AddRefFolder(PathSharedPtr* path)
        {
            long pathId = NativeObjects.Shared<PathRecord>(path).Id;
            Catalog catalog = Catalog;
            foreach (EntityRecord existing in catalog.RefFolders.Values)
            {
                if (existing.PathId == pathId)
                {
                    return NativeObjects.Share<RefFolderSharedPtr, DBRefFolder>(existing);
                }
            }
            EntityRecord record = new EntityRecord { Id = catalog.NextId(), PathId = pathId };
            catalog.RefFolders.Add(record.Id, record);
            return NativeObjects.Share<RefFolderSharedPtr, DBRefFolder>(record);
        }

        public int GetRefFolderCount()
        {
            return Catalog.RefFolders.Count;
        }

        /// <summary>
        /// The ref folders in the order they were added.
        /// </summary>
        public RefFolderSharedPtr GetRefFolder(int index)
        {
            return NativeObjects.Share<RefFolderSharedPtr, DBRefFolder>(Catalog.RefFolders.Values.OrderBy(folder => folder.Id).ElementAt(index));
        }

        /// <summary>
        /// Adds an image of the file at the path, with user attributes all zero.
        /// </summary>
        public ImageSharedPtr AddImage(char* guid, long pathId)
        {
            Catalog catalog = Catalog;
            ImageRecord record = new ImageRecord { Id = catalog.NextId(), Guid = new string(guid), PathId = pathId };
            catalog.Images.Add(record.Id, record);
            catalog.UserAttribs.Add(record.Id, new UserAttribRecord { ImageId = record.Id });
            return NativeObjects.Share<ImageSharedPtr, DBImage>(record);
        }

        public UserAttribSharedPtr GetUserImgAttrib(ImageSharedPtr* image)
        {
            ImageRecord record = NativeObjects.Shared<ImageRecord>(image);
            return NativeObjects.Share<UserAttribSharedPtr, DBUserImgAttrib>(Catalog.UserAttribs[record.Id]);
        }

        public ExivAttribSharedPtr GetExivImgAttrib(ImageSharedPtr* image)
        {
            ImageRecord record = NativeObjects.Shared<ImageRecord>(image);
            return NativeObjects.Share<ExivAttribSharedPtr, DBExivImgAttrib>(Catalog.ExivAttribOf(record.Id));
        }

        /// <summary>
        /// Replaces the image's edit history with the states, oldest first; currentIndex is the
        /// state in use.
        /// </summary>
        public void SetImageStates(ImageSharedPtr* image, NativeHistoryStateRef** states, int count, long currentIndex)
        {
            ImageStatesRecord imageStates = new ImageStatesRecord { CurrentIndex = currentIndex };
            for (int index = 0; index < count; index++)
            {
                imageStates.States.Add(NativeObjects.Shared<StateRecord>(states[index]));
            }
            Catalog.ImageStates[NativeObjects.Shared<ImageRecord>(image).Id] = imageStates;
        }

        /// <summary>
        /// 0 for an image that has never been edited.
        /// </summary>
        public int GetImageStateCount(ImageSharedPtr* image)
        {
            ImageStatesRecord imageStates;
            return Catalog.ImageStates.TryGetValue(NativeObjects.Shared<ImageRecord>(image).Id, out imageStates) ? imageStates.States.Count : 0;
        }

        public NativeHistoryStateRef GetImageState(ImageSharedPtr* image, int index)
        {
            return NativeObjects.Share<NativeHistoryStateRef, DBImgHistoryState>(Catalog.ImageStates[NativeObjects.Shared<ImageRecord>(image).Id].States[index]);
        }

        /// <summary>
        /// -1 for an image that has never been edited.
        /// </summary>
        public long GetCurrentImageStateIndex(ImageSharedPtr* image)
        {
            ImageStatesRecord imageStates;
            return Catalog.ImageStates.TryGetValue(NativeObjects.Shared<ImageRecord>(image).Id, out imageStates) ? imageStates.CurrentIndex : -1;
        }

        public ImgSelectQuerySharedPtr CreateImgSelectQuery()
        {
            return NativeObjects.Share<ImgSelectQuerySharedPtr, DBImgSelectQuery>(new ImageSelectQuery(Catalog));
        }

        /// <summary>
        /// A map of every image's id to the id of its path.
        /// </summary>
        public OpaqueBlock16G LoadImageToPathMap()
        {
            Dictionary<long, long> map = new Dictionary<long, long>();
            foreach (ImageRecord image in Catalog.Images.Values)
            {
                map.Add(image.Id, image.PathId);
            }
            return NativeObjects.Share<OpaqueBlock16G, NativeImageToPathMap>(map);
        }

        /// <summary>
        /// Saving an alias that the catalog holds for the same entity replaces it.
        /// </summary>
        public void SaveFavoriteAlias(FavoriteAliasSharedPtr* alias)
        {
            RemoveFavoriteAlias(alias);
            Catalog.FavoriteAliases.Add(NativeObjects.Shared<FavoriteAliasRecord>(alias));
        }

        public void RemoveFavoriteAlias(FavoriteAliasSharedPtr* alias)
        {
            FavoriteAliasRecord record = NativeObjects.Shared<FavoriteAliasRecord>(alias);
            Catalog.FavoriteAliases.RemoveAll(saved => saved.EntityType == record.EntityType && saved.EntityId == record.EntityId);
        }

        public int GetFavoriteAliasCount()
        {
            return Catalog.FavoriteAliases.Count;
        }

        public FavoriteAliasSharedPtr GetFavoriteAlias(int index)
        {
            return NativeObjects.Share<FavoriteAliasSharedPtr, DBEntityFavoriteAlias>(Catalog.FavoriteAliases[index]);
        }
    }
}
