/*
 * Checks that the keyboard shortcuts view model runs the shared command mediators. Each command's
 * action is swapped for one that records its argument, then the shortcuts are built and run.
 * Showing progress clears them, and hiding it brings them back.
 */
using Common.App.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Infrastructure.Enums;
using Xunit;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.Shell
{
    public class ShortcutsTests
    {
        /// <summary>
        /// The keys run the shared commands: a rating, a colour label, a flag, the preferences, the
        /// gallery; while progress is shown they run nothing, and after it they run again.
        /// </summary>
        [Fact]
        public void ShortcutsRunTheirCommands()
        {
            TestEnvironment.EnsureInitialized();
            var commands = new DAMCommandMediatorContainer();
            // The shortcuts reach their commands through this globally registered container.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            // Each start value differs from what its shortcut sets, so each assertion below proves
            // its command ran.
            int rating = -1;
            ImageColorType color = ImageColorType.UnColored;
            ImageFlagType flag = ImageFlagType.Flagged;
            bool preferences = false, gallery = false;
            commands.AttributesCommands.SetRating.ActionExecute = value => rating = value;
            commands.AttributesCommands.SetColor.ActionExecute = value => color = value;
            commands.AttributesCommands.SetFlag.ActionExecute = value => flag = value;
            commands.DamFilesCommands.ShowPreferences.ActionExecute = () => preferences = true;
            commands.GalleryCommands.NavigateToGalleryView.ActionExecute = () => gallery = true;

            var shortcuts = new ShortcutsViewModel();
            // A progress shown and hidden behind the licence screen turns no shortcut on.
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(new Common.Infrastructure.DataModels.ProgressInfo("Adding"));
            EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Publish();
            // Before InitShortcuts the commands are null, even after a progress has come and gone.
            Assert.Null(shortcuts.SetOneStar);
            shortcuts.InitShortcuts();
            shortcuts.SetThreeStar.Execute();
            shortcuts.SetRedLabel.Execute();
            shortcuts.SetUnflagged.Execute();
            shortcuts.ShowPreferencesCommand.Execute();
            shortcuts.NavigateToGalleryCommand.Execute();

            Assert.Equal(3, rating);
            Assert.Equal(ImageColorType.Red, color);
            // SetUnflagged sets the flag to Unmarked.
            Assert.Equal(ImageFlagType.Unmarked, flag);
            Assert.True(preferences);
            Assert.True(gallery);

            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(new Common.Infrastructure.DataModels.ProgressInfo("Importing"));
            // While progress is shown the commands are cleared again, seen here as a null
            // SetOneStar.
            Assert.Null(shortcuts.SetOneStar);
            EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Publish();
            // After HideProgress the commands exist again and reach the same recorders.
            shortcuts.SetOneStar.Execute();
            Assert.Equal(1, rating);
        }
    }
}
