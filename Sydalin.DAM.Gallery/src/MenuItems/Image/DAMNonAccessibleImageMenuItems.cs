/*
 * Builds a new list on each call with a single item bound to the same attribute command that the
 * accessible menu's Move to Trash uses.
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
    /// An image without its file can only leave the gallery: Move to Trash.
    /// </summary>
    public class DAMNonAccessibleImageMenuItems : INonAccessibleImageMenuItems
    {
        public List<ICommonMenuItem> GetMenuItems()
        {
            // The mediator is looked up on each call, as in the accessible menu, so both menus run
            // the same command instance.
            var commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            return new List<ICommonMenuItem>
            {
                new MenuSelectableItem("Move to Trash".Translate(), commands.AttributesCommands.MoveToTrash.ToDelegateCommand())
            };
        }
    }
}
