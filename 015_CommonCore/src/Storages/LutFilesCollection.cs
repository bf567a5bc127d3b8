/*
 * Builds, once at first use, a list of LUT entries from Data\LutFiles under the application's base
 * directory. Files directly in that folder get an empty category, and files in each immediate
 * subfolder get that folder's name as category; deeper folders are not scanned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Common.Core.Storages
{
    public static class LutFilesCollection
    {
        private static List<Common.Core.DataModels.LutInfo> _lutFiles;

        static LutFilesCollection()
        {
            Init();
        }

        private static void Init()
        {
            FillLUTFilesList();
        }

        private static void FillLUTFilesList()
        {
            string lutPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data\\LutFiles\\");
            DirectoryInfo directoryInfo = new DirectoryInfo(lutPath);
            _lutFiles = new List<DataModels.LutInfo>();
            // A missing folder leaves an empty list rather than failing.
            if (directoryInfo.Exists)
            {
                List<DataModels.LutInfo> lutFromRoot = GetLutsFromFolder(lutPath, "");
                _lutFiles.AddRange(lutFromRoot);
                DirectoryInfo[] directoriesInFolder = directoryInfo.GetDirectories();
                foreach (DirectoryInfo directory in directoriesInFolder)
                {
                    List<DataModels.LutInfo> lutFromDirectory = GetLutsFromFolder(directory.FullName, Path.GetFileName(directory.Name));
                    _lutFiles.AddRange(lutFromDirectory);
                }
            }
        }

        private static List<DataModels.LutInfo> GetLutsFromFolder(string directoryPath, string categoryName)
        {
            List<DataModels.LutInfo> lutFiles = new List<DataModels.LutInfo>();
            // Every file is taken, whatever its extension.
            string[] filesInDirectory = Directory.GetFiles(directoryPath);
            foreach (string file in filesInDirectory)
            {
                DataModels.LutInfo info = new Common.Core.DataModels.LutInfo(file, categoryName);
                lutFiles.Add(info);
            }
            return lutFiles;
        }

        public static ReadOnlyCollection<DataModels.LutInfo> GetLutFiles()
        {
            // Wraps the shared list instead of copying it, so callers cannot add or remove
            // entries.
            return _lutFiles.AsReadOnly();
        }
    }
}
