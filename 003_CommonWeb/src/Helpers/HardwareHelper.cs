/*
 * Gathers machine descriptors and produces hardware IDs. GetHID asks an IHardwareIDGenerator for a
 * raw ID and has GetHwId turn it into the MD5 of its own encryption, caching the result per
 * generator type for the process lifetime. GetUserHID takes its generator from SettingsHelper, and
 * GetHash binds that ID to an activation code and email in the same encrypt-then-hash way. The
 * other methods query WMI, the registry and the screens and format the results as display strings.
 * Registry errors become an empty string, and the private WMI helper logs failures and returns
 * whatever it collected.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;
using Common.Web.Constants;
using Common.Web.Models;
using Common.Web.Models.Abstract;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace Common.Web.Helpers
{
    public static class HardwareHelper
    {
        /// <summary>
        /// Keyed by the generator's runtime type, not the instance, so all generators of one class
        /// share a cached ID; entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, string> _hwIdCache;

        static HardwareHelper()
        {
            _hwIdCache = new ConcurrentDictionary<Type, string>();
        }

        /// <summary>
        /// Reads SettingsHelper.Instance, so the first call builds and loads the settings
        /// singleton; which generator is used depends on whether user data loaded.
        /// </summary>
        public static string GetUserHID()
        {
            return GetHID(SettingsHelper.Instance.UserHwIdGenerationMethod);
        }

        public static string GetHID(IHardwareIDGenerator generator)
        {
            string hwId = string.Empty;
            // If two threads miss the cache together, both compute the ID and TryAdd keeps the
            // first one stored.
            if (_hwIdCache.ContainsKey(generator.GetType()))
            {
                hwId = _hwIdCache[generator.GetType()];
            }
            else
            {
                hwId = GetHwId(generator);
                _hwIdCache.TryAdd(generator.GetType(), hwId);
            }

            return hwId;                        
        }

        /// <summary>
        /// The encryption password is the activation code, email and MD5HashKey combined by
        /// Aggregate with an empty separator. Because encryption is deterministic, the MD5 of the
        /// ciphertext stays the same for the same code, email and machine ID, and changes when any
        /// of them changes.
        /// </summary>
        public static string GetHash(string activationCode, string email, IHardwareIDGenerator generator)
        {
            return CryptHelper.GetMd5Hash(CryptHelper.Encrypt(GetHID(generator),
                HardwareInfoGenerator.Aggregate(new string[] { activationCode, email, SpecialConsts.MD5HashKey }, "")));
        }

        public static string GetWindowsVersion()
        {
            string windowsVersion = string.Empty;

            try
            {
                // Registry.GetValue returns null when the key itself is missing, so ToString
                // throws and the catch leaves an empty string. A missing ProductName value yields
                // the "" default instead.
                windowsVersion = Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "").ToString();
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return windowsVersion;
        }

        public static string GetDeviceModel()
        {
            string manufacturer = HardwareInfoGenerator.GetDevicePropertyList(
                @"Win32_ComputerSystem", "Manufacturer", "", "").FirstOrDefault();
            string model = HardwareInfoGenerator.GetDevicePropertyList(
                @"Win32_ComputerSystem", "Model", "", "").FirstOrDefault();
            // A null manufacturer or model interpolates as empty, so with no WMI data the result
            // is a single space.
            return $"{manufacturer} {model}";
        }

        public static string GetProcessorsNames()
        {
            return HardwareInfoGenerator.Aggregate(HardwareInfoGenerator.GetDevicePropertyList(
                @"Win32_Processor", "Name", "", ""), ";");
        }

        /// <summary>
        /// Sums the capacities of all memory modules. For example, two modules of 8589934592 bytes
        /// give 17179869184, shown as "16.0Gb". With no readable modules the sum is 0 and the text
        /// is "0.0Gb".
        /// </summary>
        public static string GetRam()
        {
            return $"{BytesToGbytes(AggregateBytes(HardwareInfoGenerator.GetDevicePropertyList(
                    @"Win32_PhysicalMemory", "Capacity", "", "")))}Gb";
        }

        /// <summary>
        /// Uses the private two-property query so each adapter's name stays paired with its
        /// AdapterRAM; an adapter whose RAM doesn't parse is listed as "Name (Gb)".
        /// </summary>
        public static string GetVideos()
        {
            var videoController = GetDevicePropertyList(
                @"Win32_VideoController", "Name", "AdapterRAM");

            List<string> videos = new List<string>();
            for (int idx = 0; idx < videoController.Count; idx++)
            {
                string gbytes = BytesToGbytes(videoController[idx].Item2);
                videos.Add($"{videoController[idx].Item1} ({gbytes}Gb)");
            }

            return HardwareInfoGenerator.Aggregate(videos, ";");
        }

        public static string GetCurrentResolution()
        {
            return GetResolution(MonitorInfo.CurrentResolution);
        }

        /// <summary>
        /// Screen bounds give each monitor's size in pixels, in Screen.AllScreens order, joined
        /// with semicolons.
        /// </summary>
        public static string GeAllResolutions()
        {
            List<string> resolutions = new List<string>();
            foreach (Screen screen in Screen.AllScreens)
            {
                string resolution = GetResolution(screen.Bounds.Size);
                resolutions.Add(resolution);
            }

            return HardwareInfoGenerator.Aggregate(resolutions, ";");
        }

        /// <summary>
        /// Skips non-numeric entries instead of failing the whole sum.
        /// </summary>
        private static string AggregateBytes(List<string> bytesList)
        {
            ulong bytes, aggregatedBytes = 0;
            foreach (string item in bytesList)
            {
                if (ulong.TryParse(item, out bytes))
                {
                    aggregatedBytes += bytes;
                }
            }
            return aggregatedBytes.ToString();
        }

        /// <summary>
        /// Divides by 1024 three times and formats with one decimal in the current culture; for
        /// example, 4294967296 gives "4.0". Unparseable input gives an empty string.
        /// </summary>
        private static string BytesToGbytes(string bytes)
        {
            string gbytes = string.Empty;
            if (ulong.TryParse(bytes, out ulong convertedBytes))
            {
                gbytes = (convertedBytes / 1024.0 / 1024.0 / 1024.0).ToString("F1");
            }

            return gbytes;
        }

        private static string GetResolution(Size resolution)
        {
            return $"{resolution.Width}x{resolution.Height}";
        }

        /// <summary>
        /// Unlike HardwareInfoGenerator.GetDevicePropertyList, reads two properties from each WMI
        /// object and returns them as pairs. Null properties become empty strings, and the class
        /// and property names go into the WQL text as given.
        /// </summary>
        private static List<(string, string)> GetDevicePropertyList(string fromWIN32Class, 
            string classItemAdd1, string classItemAdd2)
        {
            List<(string, string)> propertyList = new List<(string, string)>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                $"SELECT {classItemAdd1}, {classItemAdd2} FROM {fromWIN32Class}");
            try
            {
                // The query runs when searcher.Get() is enumerated here inside the try, so an
                // invalid class or property is logged and an empty or partial list is returned.
                foreach (ManagementObject share in searcher.Get())
                {
                    propertyList.Add((share[classItemAdd1]?.ToString().Trim() ?? string.Empty, 
                        share[classItemAdd2]?.ToString().Trim() ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return propertyList;
        }

        private static string GetHwId(IHardwareIDGenerator generator)
        {
            string hwId = GetHardwareId(generator);
            // Encrypts the raw ID with a password made of itself plus MD5HashKey and hashes the
            // Base64 ciphertext, so the result depends only on the raw ID.
            return CryptHelper.GetMd5Hash(CryptHelper.Encrypt(hwId, 
                HardwareInfoGenerator.Aggregate(new string[] { hwId, SpecialConsts.MD5HashKey }, "")));
        }

        private static string GetHardwareId(IHardwareIDGenerator generator)
        {
            return generator.GetHardwareId();
        }
    }
}
