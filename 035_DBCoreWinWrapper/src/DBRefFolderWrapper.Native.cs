using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBRefFolderWrapper
    {
        internal DBRefFolderWrapper(RefFolderHandle refFolder)
        {
            this.refFolder = refFolder;
        }

        /// <summary>
        /// The id of the path of the folder.
        /// </summary>
        public Int64 PathId
        {
            get { return refFolder.op_MemberSelection()->GetPathId(); }
        }

        /// <summary>
        /// The id of the native entity.
        /// </summary>
        public override Int64 Id
        {
            get { return refFolder.op_MemberSelection()->GetId(); }
            internal set { refFolder.op_MemberSelection()->SetId(value); }
        }
    }
}
