using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBPathWrapper
    {
        /// <summary>
        /// The catalog keeps paths with '/' separators; Path holds the Windows form.
        /// </summary>
        internal DBPathWrapper(PathHandle path)
        {
            this.path = path;
            _osPath = new OSPath(PathConverter.ToWindows(path.op_MemberSelection()->GetPath()));
        }

        public Int64 Id
        {
            get { return path.op_MemberSelection()->GetId(); }
        }
    }
}
