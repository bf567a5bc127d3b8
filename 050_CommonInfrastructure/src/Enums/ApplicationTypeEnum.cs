/*
 * Two application kinds. Normal is 0 and therefore the default.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationTypeEnum
    {
        Normal,

        Express
    }
}
