/*
 * Lists the outcomes a reload dialog can report, valued 0 to 3 in declared order.
 */
namespace Sydalin.MainContent.Enums
{
    public enum ReloadDialogResultEnum
    {
        RemoveCurrentState = 0,
        RemoveAllStates,
        MoveImageToTrash,
        CloseApp
    }
}
