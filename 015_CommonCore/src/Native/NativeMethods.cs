/*
 * Declares P/Invoke signatures and marshalled structs for three kinds of call. Shell file
 * operations (move, copy, delete, rename) go through SHFileOperation. File identity and size are
 * read by opening a file with CreateFile and passing that handle to GetFileInformationByHandle.
 * Volumes can be queried for free space, volume information and whether a path is a network path.
 * The nested classes only group the imports and hold no state.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Common.Core.Native
{
    /// <summary>
    /// Win32 imports for volumes, the shell's file operations and file identity.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Values combine with bitwise OR and match the shell's FOF_ constants, so FOF_SILENT |
        /// FOF_NOCONFIRMATION is 0x0014.
        /// </summary>
        [Flags]
        public enum FileOperationFlags : ushort
        {
            FOF_SILENT = 0x0004,
            FOF_NOCONFIRMATION = 0x0010,
            FOF_ALLOWUNDO = 0x0040,
            FOF_NOERRORUI = 0x0400
        }

        public enum FileOperationType : uint
        {
            FO_MOVE = 0x0001,
            FO_COPY = 0x0002,
            FO_DELETE = 0x0003,
            FO_RENAME = 0x0004
        }

        /// <summary>
        /// The shell reads pFrom and pTo as path lists in which each path ends with a null and an
        /// extra null ends the list, so each string needs its own trailing '\0'.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
        public struct ShFileOpStruct
        {
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)]
            public FileOperationType wFunc;
            public string pFrom;
            public string pTo;
            public FileOperationFlags fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        /// <summary>
        /// VolumeSerialNumber together with FileIndexHigh and FileIndexLow identifies a file on its
        /// volume. The size is FileSizeHigh shifted left 32 bits plus FileSizeLow, so high 1 and
        /// low 0 gives 4294967296 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FileInformation
        {
            public uint FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public uint VolumeSerialNumber;
            public uint FileSizeHigh;
            public uint FileSizeLow;
            public uint NumberOfLinks;
            public uint FileIndexHigh;
            public uint FileIndexLow;
        }

        public static class FileOperations
        {
            [DllImport("shell32.dll", CharSet = CharSet.Auto)]
            public static extern int SHFileOperation(ref ShFileOpStruct fileOp);

            /// <summary>
            /// SetLastError lets callers read the failure code with Marshal.GetLastWin32Error when
            /// the returned handle IsInvalid.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
                uint creationDisposition, uint flagsAndAttributes, SafeFileHandle templateFile);

            [DllImport("kernel32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetFileInformationByHandle(SafeFileHandle file, out FileInformation fileInformation);
        }

        public static class Volume
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetDiskFreeSpaceEx(string directoryName, out ulong freeBytesAvailable, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes);

            [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool PathIsNetworkPath(string path);

            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern long GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize, ref uint volumeSerialNumber,
                ref uint maximumComponentLength, ref uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize);
        }
    }
}
