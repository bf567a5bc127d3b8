/*
 * Wraps a layer for the view and sets up its popup menu on construction: blend mode items are set
 * up and matched to the current blend mode, then a new empty menu collection is created before
 * InitLayerMenu runs.
 */
using System.Collections.ObjectModel;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Infrastructure.MenuItems;
using Common.Localizer;
using Sydalin.Core.Documents;
using Sydalin.Layers.VIewModels;

namespace Sydalin.Layers.ViewModels
{
	public class LayerViewModel : LayerViewModelBase
	{
		public LayerViewModel(ILayer layer, SydalinImageDocument document, bool isLocked = false) : base(layer, document, isLocked)
		{
			InitPopupMenu();
		}
		private void InitPopupMenu()
		{
			InitBlendModeMenuItems();
			UpdateSelectionBlendMode();
			PopupMenuLayer = new ObservableCollection<ICommonMenuItem>();
			InitLayerMenu();
		}
	}
}
