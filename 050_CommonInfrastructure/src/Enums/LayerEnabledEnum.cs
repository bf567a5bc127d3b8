/*
 * Enable is 0, and the other three members mean disabled through the hierarchy, disabled by the
 * user, or locked.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors LayerEnabledEnum.h
    /// </summary>
    public enum LayerEnabledEnum
    {
        Enable,
        DisableInHierarchy,
        DisableByUser,
        Locked
    }
}
