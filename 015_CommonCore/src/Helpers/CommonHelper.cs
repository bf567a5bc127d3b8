/*
 * Static helpers for strings, sizes and files: raw byte conversion, parsing a bracketed size and
 * revealing a path in Explorer. The recycle bin and file or directory identifier calls pass
 * straight through to FileOperationApiWrapper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using Common.Core.Helpers.FileOperation;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Helpers
{
    public static class CommonHelper
    {
        /// <summary>
        /// Copies the string's UTF-16 code units as they sit in memory, two bytes per char with no
        /// encoding step or preamble, so "ab" gives four bytes.
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            var bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Expects one wrapping character at each end, so "(640,480)" becomes "640,480" and then
        /// Size(640,480). Null or empty input gives Size.Empty, and any parse failure, such as a
        /// missing comma, is logged and also yields Size.Empty.
        /// </summary>
        public static Size ParseSizeFromString(string size)
        {
            try
            {
                var resultSize = Size.Empty;
                if (!string.IsNullOrEmpty(size))
                {
                    size = size.Substring(1, size.Length - 2);
                    var token = size.Split(',');
                    var width = int.Parse(token[0]);
                    var height = int.Parse(token[1]);
                    resultSize = new Size(width, height);
                }
                return resultSize;
            }
            catch (Exception e)
            {
                Log.Warning($"Cannot parse size from string {size}");
                Log.Warning(e);
                return Size.Empty;
            }
        }

        public static void ShowInExplorer(string path)
        {
            try
            {
                // Paths that exist as neither a file nor a folder are ignored; /select opens the
                // parent folder with the item highlighted.
                if (File.Exists(path) || Directory.Exists(path))
                {
                    string arguments = $"/select, \"{path}\"";
                    Process.Start("explorer.exe", arguments);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        public static bool MoveToRecycleBin(string path)
        {
            return FileOperationApiWrapper.MoveToRecycleBin(path);
        }

        public static string GetFileIdentifier(FileInfo fileInfo, bool isFileExist)
        {
            return FileOperationApiWrapper.GetFileIdentifier(fileInfo, isFileExist);
        }

        public static string GetFileIdentifier(string path, long fileSize, long lastAccessTime, bool isFileExist)
        {
            return FileOperationApiWrapper.GetFileIdentifier(path, fileSize, lastAccessTime, isFileExist);
        }

        public static string GetDirectoryIdentifier(string path)
        {
            return FileOperationApiWrapper.GetDirectoryIdentifier(path);
        }
    }
}
