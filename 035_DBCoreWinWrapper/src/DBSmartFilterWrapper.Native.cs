using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBSmartFilterWrapper
    {
        /// <summary>
        /// The id of the native entity.
        /// </summary>
        public override Int64 Id
        {
            get { return smartFilter.op_MemberSelection()->GetId(); }
            internal set { smartFilter.op_MemberSelection()->SetId(value); }
        }
    }
}
