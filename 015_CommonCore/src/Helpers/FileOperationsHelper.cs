/*
 * Moves, copies, compares and deletes files, giving moved or copied files a name not yet taken in
 * the target folder. Names come from a shared NamingHelper built once with FileCommands in the
 * static constructor. Moving logs failures and returns null, while copying lets exceptions
 * through.
 */
using System;
using System.IO;
using System.Threading;
using Common.Core.Helpers.OperationsHelper;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Helpers
{
    public static class FileOperationsHelper
    {
        private static readonly NamingHelper NamingHelper;

        static FileOperationsHelper()
        {
            NamingHelper = new NamingHelper(new FileCommands());
        }

        /// <summary>
        /// Returns the new path only when the file is found there after the move; any exception is
        /// logged and gives null.
        /// </summary>
        public static string MoveFile(string originalFilePath, string destFolderPath)
        {
            string resultFilePath = null;
            
            try
            {
                var destFilePath = GetUniqueDestFilePath(originalFilePath, destFolderPath);
                
                File.Move(originalFilePath, destFilePath);
                resultFilePath = File.Exists(destFilePath) ? destFilePath : null;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return resultFilePath;
        }

        public static void CopyFile(string originalFilePath, string destFolderPath, out string resultFileName)
        {
            resultFileName = GetUniqueDestFilePath(originalFilePath, destFolderPath);

            File.Copy(originalFilePath, resultFileName);
        }

        /// <summary>
        /// Keeps only the directory part of destFolderPath, so the folder must end with a separator
        /// or be given as a path inside it: "D:\Out\" keeps "D:\Out", but "D:\Out" yields its
        /// parent.
        /// </summary>
        private static string GetUniqueDestFilePath(string originalFilePath, string destFolderPath)
        {
            return NextAvailableFilePath(Path.GetDirectoryName(destFolderPath) + "\\" + Path.GetFileName(originalFilePath));
        }

        public static string NextAvailableFilePath(string path)
        {
            return NamingHelper.NextAvailablePath(path);
        }

        public static bool CheckFolderIsWritable(string folderPath, bool throwOnFail = false)
        {
            try
            {
                // Creates a randomly named file with a one-byte buffer that the OS deletes on
                // close, so a successful create leaves nothing behind. Any failure counts as not
                // writable, or is rethrown when throwOnFail is set.
                using (File.Create(Path.Combine(folderPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {

                }
                
                return true;
            }
            catch
            {
                if (throwOnFail)
                    throw;

                return false;
            }
        }

        public static bool IsFileExist(string path)
        {
            var isFileExist = false;

            try
            {
                isFileExist = File.Exists(path);
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return isFileExist;
        }

        public static bool AreFileLengthEqual(FileInfo sourceFile, FileInfo destinationFile)
        {
            if (!sourceFile.Exists || !destinationFile.Exists)
                return false;

            if (sourceFile.Length != destinationFile.Length)
                return false;

            return true;
        }

        /// <summary>
        /// Reads byte by byte only up to the first file's length, so a longer second file can still
        /// compare equal; this pairs with AreFileLengthEqual, which rules that case out.
        /// </summary>
        public static bool CompareFileBytes(FileInfo first, FileInfo second)
        {
            using (var sourceFile = first.OpenRead())
            {
                using (var destFile = second.OpenRead())
                {
                    for (var i = 0; i < first.Length; i++)
                    {
                        if (sourceFile.ReadByte() != destFile.ReadByte())
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        
        /// <summary>
        /// Each attempt deletes the file, and a missing file counts as success because File.Delete
        /// does not throw for it. It sleeps after every failed attempt, the last included, so
        /// maxRetriesCount 3 with 100 ms gives three attempts and up to 300 ms of waiting. Zero or
        /// less returns false at once.
        /// </summary>
        public static bool TryDeleteFile(string destinationFilePath, int maxRetriesCount, int timeoutMilliseconds)
        {
            var tryCount = 0;
            
            while (tryCount < maxRetriesCount)
            {
                try
                {
                    File.Delete(destinationFilePath);
                    return true;
                }
                catch (Exception)
                {
                    // ignored
                }

                if (tryCount++ < maxRetriesCount)
                    Thread.Sleep(timeoutMilliseconds);
            }

            return false;
        }
    }
}
