// Stand-in for the native catalog database (DBCore): an image query. Each call adds a condition;
// Execute runs the query and GetResult hands out the images found.
using std;

namespace dbcore
{
    public unsafe struct DBImgSelectQuery
    {
        internal int _id;

        private ImageSelectQuery Query
        {
            get { return NativeObjects.Get<ImageSelectQuery>(_id); }
        }

        /// <summary>
        /// Keeps the images that the filter holds.
        /// </summary>
        public void Filter(int filterId)
        {
            Catalog catalog = Query.Catalog;
            Query.Keep(image => catalog.Filters.ContainsKey(filterId) && catalog.Filters[filterId].ImageIds.Contains(image.Id));
        }

        /// <summary>
        /// Keeps the images whose file lies in the folder or below it.
        /// </summary>
        public void RefFolder(RefFolderSharedPtr* folder)
        {
            Catalog catalog = Query.Catalog;
            string folderPath = catalog.Paths[NativeObjects.Shared<EntityRecord>(folder).PathId].Path.TrimEnd('/') + "/";
            Query.Keep(image => catalog.Paths[image.PathId].Path.StartsWith(folderPath));
        }

        public void JoinUserAttribute(ClauseSharedPtr* clause)
        {
            Catalog catalog = Query.Catalog;
            Query.Join(NativeObjects.Shared<Clause>(clause), image => catalog.UserAttribs[image.Id]);
        }

        public void JoinExivAttribute(ClauseSharedPtr* clause)
        {
            Catalog catalog = Query.Catalog;
            Query.Join(NativeObjects.Shared<Clause>(clause), image => catalog.ExivAttribOf(image.Id));
        }

        public void Trash(bool state)
        {
            Catalog catalog = Query.Catalog;
            Query.Keep(image => (catalog.UserAttribs[image.Id].Values[(int)UserImgAttribColumn.TRASH] != 0) == state);
        }

        public void Rating(int rating)
        {
            Catalog catalog = Query.Catalog;
            Query.Keep(image => catalog.UserAttribs[image.Id].Values[(int)UserImgAttribColumn.RATING] == rating);
        }

        public void TargetImageId(int id)
        {
            Query.Keep(image => image.Id == id);
        }

        public void Path(PathSharedPtr* path)
        {
            long pathId = NativeObjects.Shared<PathRecord>(path).Id;
            Query.Keep(image => image.PathId == pathId);
        }

        /// <summary>
        /// Runs the query and gives the number of images found.
        /// </summary>
        public int Execute()
        {
            return Query.Execute();
        }

        public ImageSharedPtr GetResult(int index)
        {
            return NativeObjects.Share<ImageSharedPtr, DBImage>(Query.GetResult(index));
        }
    }
}
