/*
 * Three right panel views, with Library as 0 and so as the default value.
 */
namespace Common.Infrastructure.Enums
{
    public enum NavigationToViewRightPanelEnum
    {
        Library,
        Develop,
        Info
    }
}
