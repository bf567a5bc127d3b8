/*
 * Tests flags: true if any bit of flag is also set in source, so Red|Blue tested against Red gives
 * true.
 */
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Infrastructure.Extensions
{
    public static class FilterTypeEnumExtensions
    {
        public static bool IsSet(this FilterTypeEnum source, FilterTypeEnum flag)
        {
            return (source & flag) != FilterTypeEnum.None;
        }
    }
}
