/*
 * Contract for a main-window view model: it exposes the shared container and the shortcut
 * commands, lets callers swap the window's content and top menu, and is initialized asynchronously
 * from a migration result.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.DataModels.Migration;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.TopMenu.ViewModels;

namespace Common.App.ViewModels
{
    public interface IMainWindowViewModelBase
    {
        DAMContainer Container { get;}

        ShortcutsViewModel ShortcutsViewModel { get; }

        FrameworkElement MainWindowContent { get; set; }

        TopMenuViewModel TopMenuViewModel { get; set; }

        Task InitializeAsync(MigrationResult migrationResult);
    }
}
