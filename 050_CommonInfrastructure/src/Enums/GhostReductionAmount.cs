/*
 * Four ordered ghost reduction levels, numbered 0 for Low through 3 for Highest.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors GhostReductionAmount.h
    /// </summary>
    public enum GhostReductionAmount
    {
        Low,
        Medium,
        High,
        Highest
    }
}
