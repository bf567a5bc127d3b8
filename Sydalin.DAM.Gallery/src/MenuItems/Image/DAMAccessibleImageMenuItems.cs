/*
 * Builds a new list of five menu items on each call, each bound to a command from the DAM command
 * mediator and labelled through Translate. Copy, paste and reset come from the gallery commands;
 * Show in Explorer and Move to Trash come from the attribute commands.
 */
using System.Collections.Generic;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Gallery.Interfaces;

namespace Sydalin.DAM.Gallery.MenuItems.Image
{
    /// <summary>
    /// Show in Explorer, the edits' copy, paste and reset, and Move to Trash, run by the shared
    /// catalog commands on the selected image.
    /// </summary>
    public class DAMAccessibleImageMenuItems : IAccessibleImageMenuItems
    {
        public List<ICommonMenuItem> GetMenuItems()
        {
            // The mediator is looked up on each call rather than held, so the items always use the
            // commands it holds at that moment.
            var commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            // The items appear in the menu in this list's order.
            return new List<ICommonMenuItem>
            {
                new MenuSelectableItem("Show in Explorer".Translate(), commands.AttributesCommands.ShowInExplorer.ToDelegateCommand()),
                new MenuSelectableItem("Copy Adjustments".Translate(), commands.GalleryCommands.CopyAdjustment.ToDelegateCommand()),
                new MenuSelectableItem("Paste Adjustments".Translate(), commands.GalleryCommands.PasteAdjustment.ToDelegateCommand()),
                new MenuSelectableItem("Reset Adjustments".Translate(), commands.GalleryCommands.ResetAdjustment.ToDelegateCommand()),
                new MenuSelectableItem("Move to Trash".Translate(), commands.AttributesCommands.MoveToTrash.ToDelegateCommand())
            };
        }
    }
}
