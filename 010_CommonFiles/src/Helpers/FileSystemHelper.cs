/*
 * Groups file system utilities: recursive directory copy with name filters, moving files, opening
 * Explorer on a folder or a selected file, probing writability and reading file metadata. Several
 * methods turn I/O errors into a neutral result (false, 0, DateTime.MinValue) and log a warning
 * instead of letting the error escape. DirectoryCopy and MoveFiles let copy and move errors
 * through. The methods share no mutable state, only two constants.
 */
using Common.Infrastructure.Logics.Loggers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common;

namespace Common.Files.Helpers
{
	public static class FileSystemHelper
	{
		/// <summary>
		/// Milliseconds WaitForFile sleeps between attempts to open a file that is still locked.
		/// </summary>
		private const int DelayBeforeFileCopied = 1000;
        /// <summary>
        /// The path replacing {0} is quoted, so a path with spaces stays one argument.
        /// </summary>
        private const string SelectFilesArgumentTemplate = "/e, /select, \"{0}\"";

        public static void DirectoryCopy(string source, string destination, bool recursive, 
            [Localizable(false)]string[] fileNamesFilter = null,
            [Localizable(false)]string[] dirNamesFilter = null,
            bool throwException = false)
        {
            var directorySource = new DirectoryInfo(source);
            var directoryDestination = new DirectoryInfo(destination);
            DirectoryCopy(directorySource, directoryDestination, recursive, fileNamesFilter, dirNamesFilter, throwException);
        }

        /// <summary>
        /// Copies the files of source into destination, creating the destination if needed, then
        /// recurses into subfolders when recursive is true. fileNamesFilter lists files to skip,
        /// matched against either the bare name or the full destination path. dirNamesFilter skips
        /// subfolders by bare name at any depth, because both filters are passed down.
        /// throwException affects only a missing source, which is otherwise silently ignored.
        /// </summary>
        public static void DirectoryCopy(DirectoryInfo source, DirectoryInfo destination, bool recursive,
            [Localizable(false)] string[] fileNamesFilter = null,
            [Localizable(false)] string[] dirNamesFilter = null,
            bool throwException = false)
        {
            if (!source.Exists)
            {
                if (throwException)
                    throw new DirectoryNotFoundException(source.FullName);
                return;
            }

			// Subfolders are listed before the destination is created, so a new destination nested
			// inside the source is not copied into itself at this level.
			DirectoryInfo[] directories = source.GetDirectories();
			if (!destination.Exists)
			{
				destination = Directory.CreateDirectory(destination.FullName);
			}
            
			FileInfo[] files = source.GetFiles();
			for (int i = 0; i < files.Length; i++)
			{
                var file = files[i];
                string tempPath = Path.Combine(destination.FullName, file.Name);
                if (fileNamesFilter == null || !fileNamesFilter.Any(item => tempPath == item || file.Name == item))
                {
                    // overwrite is false, so a file that already exists at the destination makes
                    // CopyTo throw and stops the copy.
                    file.CopyTo(tempPath, false);
                }
			}

            if (recursive)
            {
                foreach (DirectoryInfo di in directories)
                {
                    if (dirNamesFilter != null && dirNamesFilter.Contains(di.Name))
                        continue;

                    string destDirName = Path.Combine(destination.FullName, di.Name);
                    DirectoryCopy(di.FullName, destDirName, true, fileNamesFilter, dirNamesFilter, throwException);
                }
            }
        }

        public static void MoveFiles(string sourceDirectoryPath, string destinationDirectoryPath)
        {
            if (Directory.Exists(sourceDirectoryPath))
            {
                foreach (string sourceFilePath in Directory.EnumerateFiles(sourceDirectoryPath))
                {
                    string fileName = Path.GetFileName(sourceFilePath);
                    string destinationFilePath = Path.Combine(destinationDirectoryPath, fileName);
                    // Only top-level files are moved, and subfolders stay behind. File.Move throws
                    // if the destination already holds a file with the same name or if the
                    // destination folder is missing.
                    File.Move(sourceFilePath, destinationFilePath);
                }
            }
        }

        public static void DirectoryCopy(string source, string destination)
        {
            DirectoryCopy(source, destination, false, null, null, false);
        }

		public static void DirectoryOpen(string path)
		{
			if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
			{
				Process.Start(path);
			}
		}

        public static void FileSelect(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            
            if (!File.Exists(path))
            {
                // A missing file still opens its parent folder, if that folder exists, so the user
                // lands near the expected location.
                DirectoryOpen(Path.GetDirectoryName(path));
            }
            else
            {
                // For C:\a\b.jpg the arguments become /e, /select, "C:\a\b.jpg", which opens
                // Explorer on the folder with that file selected.
                var argument = string.Format(SelectFilesArgumentTemplate, path);
                var psi = new ProcessStartInfo
                {
                    FileName = "explorer",
                    UseShellExecute = false,
                    Arguments = argument
                };
                Process.Start(psi);
            }
        }

		public static bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
		{
			try
			{
				// Creates a randomly named file with a one-byte buffer and DeleteOnClose, so the
				// probe file is removed when the using block ends; any exception, including a
				// missing directory, means not writable.
				using (var fs = File.Create(
				Path.Combine(dirPath, Path.GetRandomFileName()),
				1,
				FileOptions.DeleteOnClose)) 
				{}
				return true;
			}
			catch
			{
				if (throwIfFails)
					throw;

				return false;
			}
		}

        public static bool IsDirectory(string path)
        {
            return new DirectoryInfo(path).Exists;
        }

        public static long GetFileSize(string path)
        {
            long result = 0;
            try
            {
                if (File.Exists(path))
                    result = new FileInfo(path).Length;
            }
            catch (Exception exception)
            {
                // A missing file and a read error both give 0, so callers cannot tell an empty
                // file from a failure.
                Log.Warning("Error read file size: " + path);
            }

            return result;
        }

        public static DateTime GetFileCreationTime(this string path)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    result = new FileInfo(path).CreationTime;
            }
            catch (Exception exception)
            {
                Log.Warning("Error read file CreationTime: " + path);
            }

            return result;
        }

        public static async Task WaitForFile(string fullPath, TimeSpan taskExecutionTime)
        {
            // Returns at once if the file does not exist. Otherwise it tries to open the file for
            // reading once per second until the open succeeds or taskExecutionTime elapses. A
            // timeout ends the wait without an error, so callers must still expect the file to be
            // locked.
            if (File.Exists(fullPath))
            {
                var cancellationToken = new CancellationTokenSource(taskExecutionTime);
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        using (new StreamReader(fullPath))
                        {
                            break;
                        }
                    }
                    catch
                    {
                        Log.Info("Wait file copied " + fullPath);
                        await Task.Delay(TimeSpan.FromMilliseconds(DelayBeforeFileCopied));
                    }
                }
            }
        }

        public static bool IsHiddenOrSystem(FileAttributes attributes)
        {
            return (attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0;
        }

        public static bool CheckPathIsValid(string path)
        {
            bool isValid = false;
            if (!string.IsNullOrEmpty(path))
            {
                // GetFileName returns an empty string for a path that ends in a separator, so
                // "C:\photos\" is rejected and "C:\photos" passes; a name equal to the special
                // string is also rejected.
                var directoryName = Path.GetFileName(path);
                isValid = !string.IsNullOrEmpty(directoryName) && !directoryName.Equals("\x85");
            }
            return isValid;
        }

        public static DirectoryInfo CreateDirectoryInfo(string path)
        {
            if (!string.IsNullOrEmpty(path) && !IsNewLine(path))
            {
                var directoryInfo = new DirectoryInfo(path);
                // A hidden or system directory is returned only when the path is a root such as
                // C:\; otherwise the result is null.
                if (IsHiddenOrSystem(directoryInfo.Attributes))
                    return IsPathRoot(path) ? directoryInfo : null;
                return directoryInfo;
            }
            return null;
        }

        public static bool IsPathRoot(string path)
        {
            // Compares the path with its own root, ignoring case: "c:\" matches its root and gives
            // true, while "C:\a" has root "C:\" and gives false.
            return string.Compare(path, Path.GetPathRoot(path), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool IsDiskFull(Exception ex)
        {
            // Compares the exception's HResult with two fixed codes; inner exceptions are not
            // inspected.
            return ex.HResult == -2147024857 || ex.HResult == -2147024784;
        }

        private static bool IsNewLine(string path)
        {
            return path.Equals("\x85");
        }

        public static bool DeleteFile(string path)
        {
            try
            {
                // Any exception is logged in full and turned into false. File.Delete does not
                // throw for a file that is already missing, so that case returns true.
                File.Delete(path);
                return true;
            }
            catch (Exception exception)
            {
                Log.Warning(exception.ToString());

                return false;
            }
        }
    }
}
