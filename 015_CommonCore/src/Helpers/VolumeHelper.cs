/*
 * Reads disk space and volume serial numbers through native volume calls. It also builds a lookup
 * from drive root names to serial numbers in hex, marking entries whose serial number appears on
 * more than one drive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common.Core.Native;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Helpers
{
    public static class VolumeHelper
    {
        /// <summary>
        /// Only fixed and removable drives are linked; network, optical and other kinds are
        /// skipped.
        /// </summary>
        private static readonly HashSet<DriveType> PossibleDriveTypes = new HashSet<DriveType>() { DriveType.Fixed, DriveType.Removable };

        /// <summary>
        /// Returns the third output of the native call, not the value GetDiskFreeSpace itself
        /// returns.
        /// </summary>
        public static ulong GetDiskFreeSpaceForUser(string path)
        {
            GetDiskFreeSpace(path, out _, out var freeSpace);
            return freeSpace;
        }

        public static ulong GetDiskFreeSpace(string path, out ulong totalNumberOfBytes, out ulong totalFreeBytesAvailable)
        {
            NativeMethods.Volume.GetDiskFreeSpaceEx(path, out var freeBytesAvailable, out totalNumberOfBytes, out totalFreeBytesAvailable);
            return freeBytesAvailable;
        }

        public static DoubleKeyLazyConcurrentDictionary<string,string, VolumeLetterSerialNumberLink> LinkRootNamesWithVolumeSerialNumbers()
        {
            var result = new DoubleKeyLazyConcurrentDictionary<string, string, VolumeLetterSerialNumberLink>(false);
            var drives = DriveInfo.GetDrives();
            // Drives that are not ready, are of another type, or whose serial query returns zero
            // are skipped; an exception on one drive is logged and the loop moves on to the next.
            foreach (var driveInfo in drives)
            {
                try
                {
                    if (!driveInfo.IsReady || !PossibleDriveTypes.Contains(driveInfo.DriveType))
                        continue;

                    var volumeLetter = driveInfo.Name;
                    var serialResult = GetVolumeSerialNumber(volumeLetter, out var serialNumber);

                    if (serialResult == 0)
                        continue;

                    // Uppercase hex without padding, so serial 0x0A1B2C3D becomes "A1B2C3D"; the
                    // key pairs it with the root name, such as "C:\".
                    var volumeInHex = serialNumber.ToString("X");
                    
                    var letterToNumberLink = new VolumeLetterSerialNumberLink {
                        VolumeLetter = volumeLetter,
                        VolumeSerialNumber = volumeInHex,
                        Key = (volumeLetter, volumeInHex)
                    };

                    // Must run before TryAdd, otherwise the new link would be found under its own
                    // serial and marked as duplicated.
                    UpdateVolumeInfoDuplicationStatus(result, letterToNumberLink);

                    result.TryAdd(letterToNumberLink);
                }
                catch (Exception)
                {
                    Log.Warning($"Linking volume letter with volume serial number error");
                }
            }

            return result;
        }

        /// <summary>
        /// When a link with the same serial is already present, both it and the new link are
        /// flagged as duplicated; the dictionary itself is not changed here.
        /// </summary>
        public static void UpdateVolumeInfoDuplicationStatus(DoubleKeyLazyConcurrentDictionary<string, string, VolumeLetterSerialNumberLink> result, VolumeLetterSerialNumberLink letterToNumberLink)
        {
            if (result.TryGetValueBySecondKey(letterToNumberLink.VolumeSerialNumber, out var link))
            {
                link.IsDuplicatedVolumeInfo = true;
                letterToNumberLink.IsDuplicatedVolumeInfo = true;
            }
        }

        public static string GetVolumeSerialNumberByRootName(string rootName)
        {
            string result = null;
            try
            {
                // Network paths and failed serial queries give null; exceptions are logged and
                // also give null.
                if (!NativeMethods.Volume.PathIsNetworkPath(rootName) && GetVolumeSerialNumber(rootName, out var serialNumber) != 0)
                    result = serialNumber.ToString("X");

            }
            catch (Exception)
            {
                Log.Warning($"Linking volume letter with volume serial number error");
            }

            return result;
        }

        /// <summary>
        /// For example, "C:\Photos\a.jpg" gives "C:\".
        /// </summary>
        public static string GetRootNameFromPath(string path)
        {
            return Path.GetPathRoot(path);
        }
        
        private static long GetVolumeSerialNumber(string volumeLetter, out uint serialNumber)
        {
            serialNumber = 0; //a variable to hold the serial number
            uint defaultMaxLength = 0;
            var volumeFlags = new StringBuilder(256);

            uint adapterFlags = 0; //details about the drive
            var fileSystemName = new StringBuilder(256); // The Filesystemname, EG NTFS

            // Both buffers are offered with their full 256-char capacity; callers read a non-zero
            // return value as success and use only the serial number.
            return NativeMethods.Volume.GetVolumeInformation(volumeLetter, volumeFlags, (uint)volumeFlags.Capacity, ref serialNumber, ref defaultMaxLength, ref adapterFlags, fileSystemName, (uint)fileSystemName.Capacity);
        }
    }
}
