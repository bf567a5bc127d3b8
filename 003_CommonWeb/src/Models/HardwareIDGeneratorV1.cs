/*
 * Builds an ID from the baseboard serial numbers followed by the processor IDs.
 */
#region Usings
using System;
using System.Xml.Serialization;
using Common.Web.Models.Abstract;
#endregion

namespace Common.Web.Models
{
    [Serializable]
    public class HardwareIDGeneratorV1 : HardwareInfoGenerator
    {
        #region Methods

        public override string GetHardwareId()
        {
            var motherboardStringList = HardwareInfoGenerator.GetDevicePropertyList("Win32_BaseBoard", "SerialNumber");
            var cpuStringList = HardwareInfoGenerator.GetDevicePropertyList("Win32_Processor", "ProcessorId");

            // Both the inner and the outer Aggregate calls use the default empty separator, so all
            // values are simply concatenated. With no results at all, the ID is an empty string.
            return HardwareInfoGenerator.Aggregate(new[] { HardwareInfoGenerator.Aggregate(motherboardStringList), HardwareInfoGenerator.Aggregate(cpuStringList) });
        }
        #endregion
    }
}
