/*
 * Static directory helpers built on System.IO for sizing, moving within or across volumes,
 * listing, creating and finding a free numbered name. MoveDirectory is the entry point for moves.
 * It checks preconditions, then either renames in place on the same root or, across roots, moves
 * file by file and deletes the emptied source. The move, list and create methods catch exceptions,
 * log them and return false or an empty result instead of throwing. GetDirectorySize lets them
 * propagate.
 */
using Common.Core.Helpers.OperationsHelper;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Core.Helpers
{
    public static class DirectoryOperationsHelper
    {
        /// <summary>
        /// Built with DirectoryCommands in the static constructor, so the free-name search checks
        /// for directories, not files.
        /// </summary>
        private static readonly NamingHelper NamingHelper;

        static DirectoryOperationsHelper()
        {
            NamingHelper = new NamingHelper(new DirectoryCommands());
        }

        /// <summary>
        /// Sums file lengths in this folder and, recursively, in every subfolder. Any access error
        /// aborts the whole sum.
        /// </summary>
        public static long GetDirectorySize(DirectoryInfo d)
        {
            long size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] diA = d.GetDirectories();
            foreach (DirectoryInfo di in diA)
            {
                size += GetDirectorySize(di);
            }
            return size;
        }

        /// <summary>
        /// Moves the files, then each subfolder by recursion, then deletes the source, which
        /// Directory.Delete only allows once it is empty. A failing subfolder returns false at once
        /// and leaves the source in place. A missing source makes Delete throw, which is logged and
        /// gives false.
        /// </summary>
        public static bool MoveDirectoryBetweenVolumes(string sourceDirName, string destDirName, bool moveSubDirectories = true)
        {
            bool isDirectoryMoved = false;
            try
            {
                var dir = new DirectoryInfo(sourceDirName);

                if (dir.Exists)
                {
                    if (!Directory.Exists(destDirName))
                    {
                        Directory.CreateDirectory(destDirName);
                    }

                    FileInfo[] files = dir.GetFiles();
                    foreach (FileInfo file in files)
                    {
                        string temppath = Path.Combine(destDirName, file.Name);
                        // MoveTo across volumes copies and deletes each file, and it throws if the
                        // target name already exists.
                        file.MoveTo(temppath);
                    }

                    if (moveSubDirectories)
                    {
                        foreach (DirectoryInfo subdir in dir.GetDirectories())
                        {
                            string temppath = Path.Combine(destDirName, subdir.Name);
                            if (!MoveDirectoryBetweenVolumes(subdir.FullName, temppath))
                            {
                                return false;
                            }
                        }
                    }
                    isDirectoryMoved = true;
                }

                Directory.Delete(sourceDirName);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return isDirectoryMoved;
        }

        public static bool MoveDirectory(string sourceDirPath, string newDirPath)
        {
            bool isDirectoryMoved = false;
            try
            {
                // Requires an existing source, a target that does not exist yet and two different
                // path strings.
                if (CanMoveDirectory(sourceDirPath, newDirPath))
                {
                    if (IsSameRoot(sourceDirPath, newDirPath))
                    {
                        isDirectoryMoved = MoveDirectoryInsideVolume(sourceDirPath, newDirPath);
                    }
                    else
                    {
                        // A move across volumes can stop partway, so on failure whatever reached
                        // the target is moved back.
                        isDirectoryMoved = MoveDirectoryBetweenVolumes(sourceDirPath, newDirPath);
                        if (!isDirectoryMoved)
                        {
                            MoveDirectoryBetweenVolumes(newDirPath, sourceDirPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"{ex}, SourceDirPath = {sourceDirPath}, newDirPath = {newDirPath}");
            }
            return isDirectoryMoved;
        }

        /// <summary>
        /// Directory.Move only works within one volume, hence the root check before this is chosen.
        /// </summary>
        private static bool MoveDirectoryInsideVolume(string sourceDirPath, string newDirPath)
        {
            Directory.Move(sourceDirPath, newDirPath);
            return DirectoryExists(newDirPath);
        }

        /// <summary>
        /// Example: D:\Presets\Old with Night gives D:\Presets\Night. An empty name, or a path with
        /// no parent such as a root, returns the source path unchanged.
        /// </summary>
        public static string GetNewDirectoryPath(string sourceDirPath, string newDirName)
        {
            string newPath = sourceDirPath;
            if (!string.IsNullOrEmpty(newDirName))
            {
                string? currentDirectory = Path.GetDirectoryName(sourceDirPath);
                if (currentDirectory != null)
                {
                    newPath = Path.Combine(currentDirectory, newDirName);
                }
            }
            return newPath;
        }

        /// <summary>
        /// False for null or empty paths and when the existence check throws.
        /// </summary>
        public static bool DirectoryExists(string path)
        {
            return !string.IsNullOrEmpty(path) && Exists(path);
        }

        /// <summary>
        /// Top-level files only. Any exception, such as a missing folder, yields an empty list.
        /// </summary>
        public static List<string> GetDirectoryFiles(string folderPath, string searchPattern = "*")
        {
            var retval = new List<string>();
            try
            {
                retval = Directory.GetFiles(folderPath, searchPattern).ToList();
                return retval;
            }
            catch
            {
                return retval;
            }
        }

        /// <summary>
        /// Same as GetDirectoryFiles but returns an array, which is empty on any exception.
        /// </summary>
        public static string[] GetFilesFromDirectory(string folderPath, string searchPattern = "*")
        {
            var retval = Array.Empty<string>();
            try
            {
                retval = Directory.GetFiles(folderPath, searchPattern);
                return retval;
            }
            catch
            {
                return retval;
            }
        }

        /// <summary>
        /// Top-level subfolder paths, or an empty list on any exception.
        /// </summary>
        public static List<string> GetSubdirectories(string folderPath)
        {
            var retval = new List<string>();
            try
            {
                retval = Directory.GetDirectories(folderPath).ToList();
                return retval;
            }
            catch
            {
                return retval;
            }
        }

        public static string NextAvailableDirectoryPath(string path)
        {
            return NamingHelper.NextAvailablePath(path);
        }

        /// <summary>
        /// Also true when the folder already existed, since CreateDirectory does nothing in that
        /// case.
        /// </summary>
        public static bool CreateDirectory(string subfolderPath)
        {
            var isCreated = false;
            try
            {
                Directory.CreateDirectory(subfolderPath);
                isCreated = DirectoryExists(subfolderPath);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return isCreated;
        }

        /// <summary>
        /// Roots are compared ignoring case, so c:\x and C:\y share a root.
        /// </summary>
        public static bool IsSameRoot(string path1, string path2)
        {
            var path1Root = Path.GetPathRoot(path1);
            var path2Root = Path.GetPathRoot(path2);
            return string.Compare(path1Root, path2Root, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static bool CanMoveDirectory(string sourceDirPath, string newDirPath)
        {
            return DirectoryExists(sourceDirPath) && !DirectoryExists(newDirPath) && sourceDirPath != newDirPath;
        }

        private static bool Exists(string path)
        {
            var exists = false;
            try
            {
                exists = Directory.Exists(path);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            return exists;
        }
    }
}
