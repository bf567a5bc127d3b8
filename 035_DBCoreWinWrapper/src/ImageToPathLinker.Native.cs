namespace DBCoreWinWrapper
{
    public unsafe partial class ImageToPathLinker
    {
        /// <summary>
        /// Loads the catalog's map of image ids to path ids.
        /// </summary>
        internal ImageToPathLinker(ReactorHandle dbReactor)
        {
            _dbReactor = dbReactor;
            _imageToPathIdMap = new ImageToPathMapHandle(dbReactor.op_MemberSelection()->LoadImageToPathMap());
        }

        /// <summary>
        /// Puts the new image's path in the map and on the image.
        /// </summary>
        internal void AddLink(DBImageWrapper image, long pathId)
        {
            _imageToPathIdMap.op_MemberSelection()->insert(image.Id, pathId);
            image.PathId = pathId;
        }

        /// <summary>
        /// Sets the image's path id from the map.
        /// </summary>
        internal void Link(DBImageWrapper image)
        {
            image.PathId = _imageToPathIdMap.op_MemberSelection()->at(image.Id);
        }
    }
}
