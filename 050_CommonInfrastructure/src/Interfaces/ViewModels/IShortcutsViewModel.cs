/*
 * A single-method contract for setting up shortcuts.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IShortcutsViewModel
    {
        void InitShortcuts();
    }
}
