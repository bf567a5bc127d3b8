/*
 * Two coordinate modes. RelativeUnits is 0 and the default value.
 */
namespace Common.Infrastructure.Enums
{
    public enum CoordinateSystemEnum
    {
        RelativeUnits,
        AbsolutePixels
    }
}
