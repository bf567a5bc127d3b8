/*
 * Holds a volume letter, a serial number, a separately set two-string key and a duplicate flag.
 */
using Common.Infrastructure.Common.Collections.Interfaces;
using System.Runtime.CompilerServices;

namespace Common.Core
{
    public class VolumeLetterSerialNumberLink : IDoubleKey<string, string>
    {
        public string VolumeLetter { get; set; }
        public string VolumeSerialNumber { get; set; }

        public (string, string) Key { get; set; }
        public bool IsDuplicatedVolumeInfo { get; set; }
    }
}
