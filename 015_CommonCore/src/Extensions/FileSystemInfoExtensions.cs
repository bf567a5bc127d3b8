/*
 * Extension helpers on DirectoryInfo and FileInfo for relative paths, ancestor chains, copying,
 * creating, renaming and listing. The two copy helpers catch every exception and log it as a
 * warning, so a failure shows up only as a null result or as nothing at all. The listing, creating
 * and renaming helpers let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.Comparers;
using Common.Files.Helpers;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Extensions
{
    public static class FileSystemInfoExtensions
    {
        private static readonly IComparer<DirectoryInfo> DirectoryInfoComparer = new FileSystemInfoComparer<DirectoryInfo>();

        /// <summary>
        /// Removes every occurrence of the root text, e.g. C:\Photos\A becomes Photos\A.
        /// </summary>
        public static string GetRelativePath(this DirectoryInfo source)
        {
            string root = source.Root.FullName;
            return source.FullName.Replace(root, string.Empty);
        }

        /// <summary>
        /// Source is pushed first and its ancestors after it, so popping yields the highest kept
        /// ancestor first and source last. Example with minimum 4: C:\a\b and C:\a are kept, while
        /// C:\ with length 3 is not.
        /// </summary>
        public static Stack<DirectoryInfo> GetParents(this DirectoryInfo source, int minimumPathLength)
        {
            var parentList = new Stack<DirectoryInfo>();
            parentList.Push(source);
            FillParents(source, parentList, minimumPathLength);
            return parentList;
        }

        public static void CopyTo(this DirectoryInfo source, DirectoryInfo destination, bool recursive, string[]? filter = null)
        {
            try
            {
                FileSystemHelper.DirectoryCopy(source, destination, recursive, filter);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        public static bool FullPathEqualTo(this DirectoryInfo source, DirectoryInfo directoryInfo)
        {
            return DirectoryInfoComparer.Compare(source, directoryInfo) == 0;
        }

        /// <summary>
        /// Returns null when either side does not exist or the copy throws, for instance because a
        /// file of that name is already in the target, since this CopyTo overload does not
        /// overwrite.
        /// </summary>
        public static FileInfo? CopyTo(this FileInfo source, DirectoryInfo directoryInfo)
        {
            FileInfo? result = null;
            try
            {
                if (source.Exists && directoryInfo.Exists)
                {
                    var fileCopyPath = Path.Combine(directoryInfo.FullName, source.Name);
                    result = source.CopyTo(fileCopyPath);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return result;
        }

        public static FileInfo[] GetAllFiles(this DirectoryInfo source)
        {
            return source.GetFiles("*", SearchOption.AllDirectories);
        }

        /// <summary>
        /// Creates missing parent folders, then creates or truncates the file and disposes the
        /// stream at once so no handle stays open.
        /// </summary>
        public static FileInfo CreateFile(this DirectoryInfo source, string name)
        {
            var fileInfo = new FileInfo(Path.Combine(source.FullName, name));
            fileInfo.Directory?.Create();
            fileInfo.Create().Dispose();
            return fileInfo;
        }

        /// <summary>
        /// MoveTo repoints this same FileInfo at the new path, which is why it is returned.
        /// </summary>
        public static FileInfo Rename(this FileInfo source, string newName)
        {
            string fileCopyPath = Path.Combine(source.DirectoryName, newName);
            source.MoveTo(fileCopyPath);
            return source;
        }

        public static IEnumerable<FileInfo> EnumerateAllFiles(this DirectoryInfo source)
        {
            return source.EnumerateFiles("*", SearchOption.AllDirectories);
        }

        public static FileSystemInfo[] GetAllFileSystemInfos(this DirectoryInfo source)
        {
            return source.GetFileSystemInfos("*", SearchOption.AllDirectories);
        }

        private static void FillParents(DirectoryInfo? source, Stack<DirectoryInfo> parentsList, int minimumPathLength)
        {
            // Source is root directory. I.e. D:\
            if (source?.Parent == null || source.Parent.FullName.Length < minimumPathLength)
                return;

            parentsList.Push(source.Parent);
            FillParents(source.Parent, parentsList, minimumPathLength);
        }
    }
}
