using System;
using System.ComponentModel;
using System.Linq;
using Common.Infrastructure.Common.Enumerations;

namespace Common.Infrastructure.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's DescriptionAttribute, or the member's name where it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>()
                .FirstOrDefault();

            return attribute?.Description ?? name;
        }

        /// <summary>
        /// The member after this one in declaration order; the last member stays where it is.
        /// </summary>
        public static TEnum GetNext<TEnum>(this TEnum value) where TEnum : struct, Enum
        {
            var values = EnumValuesCache<TEnum>.Values;
            var index = Array.IndexOf(values, value);
            return index < values.Length - 1 ? values[index + 1] : value;
        }

        /// <summary>
        /// The member before this one in declaration order; the first member stays where it is.
        /// </summary>
        public static TEnum GetPrevious<TEnum>(this TEnum value) where TEnum : struct, Enum
        {
            var values = EnumValuesCache<TEnum>.Values;
            var index = Array.IndexOf(values, value);
            return index > 0 ? values[index - 1] : value;
        }
    }
}
