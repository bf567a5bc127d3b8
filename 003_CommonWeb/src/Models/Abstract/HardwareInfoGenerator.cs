/*
 * Serves as the abstract base of the hardware ID generators. It provides the shared helpers:
 * GetDevicePropertyList runs a WMI query and collects one property from each result, and Aggregate
 * joins strings. The XmlInclude and KnownType attributes list the three concrete generators, so
 * that XML and data-contract serializers can handle them where this base type is declared.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Common.Infrastructure.Interfaces;
#endregion

namespace Common.Web.Models.Abstract
{
    [XmlInclude(typeof(HardwareIDGeneratorV1))]
    [XmlInclude(typeof(HardwareIDGeneratorV2))]
    [XmlInclude(typeof(HardwareIDGeneratorV3))]
    [KnownType(typeof(HardwareIDGeneratorV1))]
    [KnownType(typeof(HardwareIDGeneratorV2))]
    [KnownType(typeof(HardwareIDGeneratorV3))]
    public abstract class HardwareInfoGenerator : IHardwareIDGenerator
    {
        #region Members

        internal const string Separator = ";";
        internal const string SerialNumber = "SerialNumber";

        #endregion

        #region Methods

        public abstract string GetHardwareId();

        /// <summary>
        /// Joins the items with the separator between them and none at the end. For example,
        /// ["a","b","c"] with ";" gives "a;b;c", and a single item is returned as it is. A null or
        /// empty sequence gives an empty string.
        /// </summary>
        internal static string Aggregate(IEnumerable<string> stringList, string separator = "")
        {
            if (stringList == null || !stringList.Any())
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            var stringArray = stringList.ToArray();
            // The loop stops one item short, so the last item is appended without a trailing
            // separator.
            for (int i = 0; i < stringArray.Length - 1; i++)
            {
                sb.Append(stringArray[i]).Append(separator);
            }

            sb.Append(stringArray[stringArray.Length - 1]);
            return sb.ToString();
        }

        /// <summary>
        /// Builds a WQL query such as SELECT * FROM Win32_LogicalDisk WHERE DeviceID='C:'. The
        /// WHERE part is added only when classItemWhere is non-empty. The result holds the trimmed
        /// value of classItemAdd for each returned object.
        /// </summary>
        internal static List<string> GetDevicePropertyList(string fromWIN32Class, string classItemAdd, string classItemWhere = "", string classItemWhereValue = "")
        {
            List<string> list = new List<string>();
            string str = "SELECT * FROM " + fromWIN32Class;
            // Backslashes and single quotes are escaped before the value is placed inside the
            // quoted WQL literal. A null value becomes an empty string.
            string escapedWhereValue = (classItemWhereValue ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            string str1 = string.IsNullOrEmpty(classItemWhere) ? string.Empty : " WHERE " + classItemWhere + "='" + escapedWhereValue + "'";
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(str + str1);
            try
            {
                using (ManagementObjectCollection managementObjectCollections = managementObjectSearcher.Get())
                {
                    // Any exception, including a property whose value is null failing at ToString,
                    // is swallowed. The method then returns whatever was collected before the
                    // failure, possibly an empty list.
                    foreach (ManagementObject managementObject in managementObjectCollections)
                    {
                        list.Add(managementObject[classItemAdd].ToString().Trim());
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        #endregion
    }
}
