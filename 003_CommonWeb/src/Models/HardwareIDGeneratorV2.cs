/*
 * Extends the V1 ID by appending the BIOS serial numbers to it.
 */
#region Usings
using System;
using System.Xml.Serialization;
using Common.Web.Models.Abstract;
#endregion

namespace Common.Web.Models
{
    [Serializable]
    public class HardwareIDGeneratorV2 : HardwareIDGeneratorV1
    {
        #region Methods

        public override string GetHardwareId()
        {
            // The V1 part comes first, so a V2 ID always begins with the V1 ID for the same
            // machine.
            string hardwareId = base.GetHardwareId();

            var diskStringList = HardwareInfoGenerator.GetDevicePropertyList("Win32_BIOS", HardwareInfoGenerator.SerialNumber);
            // The parts are joined with no separator, matching the way V1 joins its own values.
            hardwareId = HardwareInfoGenerator.Aggregate(new[] { hardwareId, HardwareInfoGenerator.Aggregate(diskStringList) });

            return hardwareId;
        }
        #endregion
    }
}
