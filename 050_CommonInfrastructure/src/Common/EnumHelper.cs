using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.Enumerations;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Помощник для работы с перечислениями.
    /// </summary>
    public static class EnumHelper<TEnum>
        where TEnum : struct
    {
        public static IEnumerable<TEnum> GetValues()
        {
            // Values come from a per-type cache, so they are computed once for each enum.
            return EnumValuesCache<TEnum>.Values;
        }

        /// <summary>
        /// Получить первый по индексу элемент.
        /// </summary>
        public static TEnum GetFirst()
        {
            var values = EnumValuesCache<TEnum>.Values;
            // Throws IndexOutOfRange for an enum with no members.
            return values[0];
        }

        /// <summary>
        /// Получить последний по индексу элемент.
        /// </summary>
        public static TEnum GetLast()
        {
            var values = EnumValuesCache<TEnum>.Values;
            // Last in cached order, which may not be the largest value; use GetMax for that.
            var index = values.Length - 1;
            return values[index];
        }

        /// <summary>
        /// Получить максимальный элемент.
        /// </summary>
        public static TEnum GetMax()
        {
            // Throws for an enum with no members.
            return EnumValuesCache<TEnum>.Values.Max();
        }
    }
}
