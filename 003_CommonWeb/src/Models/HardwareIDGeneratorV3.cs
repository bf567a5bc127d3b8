/*
 * Extends the V2 ID by appending the volume serial number of the system drive.
 */
#region Usings
using System;
using System.Xml.Serialization;
using Common.Web.Models.Abstract;
#endregion

namespace Common.Web.Models
{
    [Serializable]
    public class HardwareIDGeneratorV3 : HardwareIDGeneratorV2
    {
        #region Methods

        public override string GetHardwareId()
        {
            string hardwareId = base.GetHardwareId();

            // SystemDrive normally holds a drive letter such as "C:", which is matched against
            // DeviceID. If the variable is missing, the query compares DeviceID with an empty
            // string.
            string systemDrivePath = Environment.GetEnvironmentVariable("SystemDrive");
            var windiskStringList = HardwareInfoGenerator.GetDevicePropertyList("Win32_LogicalDisk", "VolumeSerialNumber", "DeviceID", systemDrivePath);
            // The volume serial is appended after the V2 ID with no separator, so V3 keeps the
            // same prefix as V2 and V1.
            hardwareId = HardwareInfoGenerator.Aggregate(new[] { hardwareId, HardwareInfoGenerator.Aggregate(windiskStringList) });

            return hardwareId;
        }
        #endregion
    }
}
