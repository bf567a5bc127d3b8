using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBRefFolderWrapper
    {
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
