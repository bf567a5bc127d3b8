namespace Common.Infrastructure.Common.ProcessHelper.Types
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Struct PROCESSENTRY32.
    /// </summary>
    internal struct PROCESSENTRY32
    {
        /// <summary>
        /// The dw size
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// The CNT usage
        /// </summary>
        public uint cntUsage;
        /// <summary>
        /// The th32 process ID
        /// </summary>
        public uint th32ProcessID;
        /// <summary>
        /// The th32 default heap ID
        /// </summary>
        public IntPtr th32DefaultHeapID;
        /// <summary>
        /// The th32 module ID
        /// </summary>
        public uint th32ModuleID;
        /// <summary>
        /// The CNT threads
        /// </summary>
        public uint cntThreads;
        /// <summary>
        /// The th32 parent process ID
        /// </summary>
        public uint th32ParentProcessID;
        /// <summary>
        /// The pc pri class base
        /// </summary>
        public int pcPriClassBase;
        /// <summary>
        /// The dw flags
        /// </summary>
        public uint dwFlags;

        /// <summary>
        /// The sz exe file
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String szExeFile;
    }
}
