/*
 * Thin wrapper over Win32 shell and file calls that sends a path to the Recycle Bin and builds
 * identity strings for files and directories. File identifiers are plain text made from name,
 * size, a time value and an existence flag. Directory identifiers come from the volume serial
 * number and file index that Windows reports for an open handle. Failures are logged and turn into
 * false or null.
 */
using System;
using System.IO;
using static Common.Core.Native.NativeMethods;
using Common.Infrastructure.Logics.Loggers;
using Microsoft.Win32.SafeHandles;

namespace Common.Core.Helpers.FileOperation
{
    internal static class FileOperationApiWrapper
    {
        public static bool MoveToRecycleBin(string path)
        {
            // Suppresses all shell dialogs and error UI so the delete runs unattended.
            var flags = FileOperationFlags.FOF_SILENT | FileOperationFlags.FOF_NOCONFIRMATION | FileOperationFlags.FOF_NOERRORUI;
            return MoveToRecycleBin(path, flags);
        }

        private static bool MoveToRecycleBin(string path, FileOperationFlags flags)
        {
            try
            {
                // pFrom must end in two null characters because the shell reads it as a
                // null-separated list of paths. FOF_ALLOWUNDO is what routes the delete to the
                // Recycle Bin.
                var fileop = new ShFileOpStruct
                {
                    wFunc = FileOperationType.FO_DELETE,
                    pFrom = path + '\0' + '\0',
                    fFlags = FileOperationFlags.FOF_ALLOWUNDO | flags
                };

                // True only when the shell reports success (return code zero).
                return FileOperations.SHFileOperation(ref fileop) == 0;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }
        }

        public static string? GetFileIdentifier(FileInfo fileInfo, bool isFileExist)
        {
            string? identifier = null;
            try
            {
                var creationTime = fileInfo.CreationTimeUtc.Ticks;
                // The creation time in ticks fills the time field.
                identifier = GenerateFileIdentifier(fileInfo.Name, fileInfo.Length, creationTime, isFileExist);
            }
            catch (Exception ex)
            {
                Log.Error($"Error {ex}, {ex.StackTrace}");
            }
            return identifier;
        }

        /// <summary>
        /// Example: C:\x\photo.jpg, 2048, 500 and true give photo.jpg:2048:500:True.
        /// </summary>
        public static string? GetFileIdentifier(string path, long fileSize, long lastAccessTime, bool isFileExist)
        {
            return GenerateFileIdentifier(Path.GetFileName(path), fileSize, lastAccessTime, isFileExist);
        }

        public static string? GetDirectoryIdentifier(string path)
        {
            string? identifier = null;
            try
            {
                if (Directory.Exists(path))
                {
                    // Opens a handle only to read the directory's identity; the using block closes
                    // it.
                    using (SafeFileHandle fileHandle = FileOperations.CreateFile(path, 1,
                            7, IntPtr.Zero,
                            3,
                            0x42000000, new SafeFileHandle(IntPtr.Zero, false)))
                    {
                        identifier = GetIdentifierByHandle(fileHandle);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Error {ex}, {ex.StackTrace}");
            }
            return identifier;
        }

        private static string? GetIdentifierByHandle(SafeFileHandle fileHandle)
        {
            string? identifier = null;
            // Null when the handle is invalid or the information call fails. Otherwise the serial,
            // high index and low index are joined by colons, such as 123:0:456.
            if (!fileHandle.IsInvalid && FileOperations.GetFileInformationByHandle(fileHandle, out FileInformation fileInfo))
            {
                uint volumeSerialNumber = fileInfo.VolumeSerialNumber;
                uint fileIndexHigh = fileInfo.FileIndexHigh;
                uint fileIndexLow = fileInfo.FileIndexLow;
                identifier = $"{volumeSerialNumber}:{fileIndexHigh}:{fileIndexLow}";
            }
            return identifier;
        }

        private static string? GenerateFileIdentifier(string fileName, long fileSize, long lastAccessTime, bool isFileExist)
        {
            return $"{fileName}:{fileSize}:{lastAccessTime}:{isFileExist}";
        }
    }
}
