using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBImageWrapper
    {
        internal DBImageWrapper(ImageHandle dbImage)
        {
            _dbImage = dbImage;
        }

        /// <summary>
        /// The image's id in the catalog, by which its attributes are kept.
        /// </summary>
        public virtual Int64 Id
        {
            get { return _dbImage.op_MemberSelection()->GetId(); }
        }

        /// <summary>
        /// The upper-case GUID the image was added under.
        /// </summary>
        public string Guid
        {
            get { return _dbImage.op_MemberSelection()->GetGuid(); }
        }
    }
}
