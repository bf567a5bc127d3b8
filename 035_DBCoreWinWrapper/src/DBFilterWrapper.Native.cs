using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBFilterWrapper
    {
        /// <summary>
        /// The id of the native entity.
        /// </summary>
        public override Int64 Id
        {
            get { return _dbFilter.op_MemberSelection()->GetId(); }
            internal set { _dbFilter.op_MemberSelection()->SetId(value); }
        }
    }
}
