/*
 * Declares an empty static helper class with no members.
 */
namespace Common.Core.Helpers
{
    public static class StatisticsHelper
    {
    }
}
