using System;
using System.Linq;

namespace Common.Infrastructure.Common.Enumerations
{
    /// <summary>
    /// The members of an enum in declaration order, read once per enum type.
    /// </summary>
    public static class EnumValuesCache<TEnum>
        where TEnum : struct
    {
        public static readonly TEnum[] Values = typeof(TEnum)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .OrderBy(field => field.MetadataToken)
            .Select(field => (TEnum)field.GetValue(null))
            .ToArray();
    }
}
