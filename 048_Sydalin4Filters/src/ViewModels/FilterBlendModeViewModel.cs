/*
 * Supplies a blend-mode menu for a filter and keeps the menu's checked item in step with the
 * model's current mode. Each selectable item carries its blend mode as item data and shares two
 * commands: one commits the mode to the model, the other previews it on the current layer. Leaving
 * the menu with the mouse previews the committed mode again, which undoes any hover preview. When
 * the model raises FilterUpdated, the previously checked item is cleared and the item matching the
 * model's mode is checked.
 */
using Common.Core;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.Filters.Models;
using MiplWrapper;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BlendMode = MiplWrapper.MiplBlendMode;



namespace Sydalin4.Filters.ViewModels
{
	public class FilterBlendModeViewModel : ObservableItem
	{
		/// <summary>
		/// Stored once by Init and subscribed to for FilterUpdated; every command and the BlendMode
		/// getter read from it.
		/// </summary>
		private FilterModel _model;
		#region BlendMode

		/// <summary>
		/// Read-only mirror of the model's committed mode, used both for selection matching and to
		/// restore the preview.
		/// </summary>
		public MiplWrapper.MiplBlendMode BlendMode
		{
			get
			{
				return _model.BlendMode;
			}

		}
		private DelegateCommand<ICommonMenuItem> _setBlendModeCommand;
		private DelegateCommand<ICommonMenuItem> _previewBlendCommand;
		private DelegateCommand _blendMouseLeaveCommand;

		private ObservableCollection<ICommonMenuItem> _blendModeList;
		private ICommonMenuItem _blendModeMenuItemSelected;
		private List<ICommonMenuItem> _blendModeMenuItems;

		public DelegateCommand<ICommonMenuItem> SetBlendModeCommand
		{
			get
			{
				return _setBlendModeCommand ?? (_setBlendModeCommand = new DelegateCommand<ICommonMenuItem>(SetBlendModeCommandExecute));
			}
		}

		public DelegateCommand<ICommonMenuItem> PreviewBlendCommand
		{
			get
			{
				return _previewBlendCommand ?? (_previewBlendCommand = new DelegateCommand<ICommonMenuItem>(PreviewBlendCommandExecute));
			}
		}

		public DelegateCommand BlendMouseLeaveCommand
		{
			get
			{
				return _blendMouseLeaveCommand ?? (_blendMouseLeaveCommand = new DelegateCommand(BlendMouseLeaveExecute));
			}
		}

		public FilterBlendModeViewModel(FilterModel model)
		{
			Init(model);
		}

		/// <summary>
		/// Building the menu items reads SetBlendModeCommand and PreviewBlendCommand, which creates
		/// both commands at that point. No item is checked until the first FilterUpdated event.
		/// </summary>
		private void Init(FilterModel model)
		{
			_model = model;
			_model.FilterUpdated += OnFilterModelUpdated;
            GetBlendModeMenuItems();            
        }

        void OnFilterModelUpdated()
        {
            UpdateSelectionBlendMode();                
        }
        

        /// <summary>
        /// Raises change notification only when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<ICommonMenuItem> BlendModeList
        {
            get
            {
                return _blendModeList;
            }
            set
            {
                if (_blendModeList != value)
                {
                    _blendModeList = value;
                    RaisePropertyChanged(nameof(BlendModeList));
                }
            }
        }

        public ICommonMenuItem BlendModeSelectedMenuItem
        {
            get
            {
                return _blendModeMenuItemSelected;
            }
            set
            {
                if (_blendModeMenuItemSelected != value)
                {
                    _blendModeMenuItemSelected = value;
                    RaisePropertyChanged(nameof(BlendModeSelectedMenuItem));
                }
            }
        }

        /// <summary>
        /// Items without data, or whose data is not a blend mode, do nothing; otherwise the mode is
        /// committed to the model.
        /// </summary>
        private void SetBlendModeCommandExecute(ICommonMenuItem item)
        {
            if (item.ItemData != null)
            {
                if (item.ItemData is BlendMode)
                {
                    var blendMode = (BlendMode)item.ItemData;
                    _model.SetBlendMode(blendMode);
                }
            }
        }

        /// <summary>
        /// Hover preview: it applies the item's mode to the current layer's ID without changing the
        /// committed BlendMode.
        /// </summary>
        private void PreviewBlendCommandExecute(ICommonMenuItem item)
        {
            if (item.ItemData != null)
            {
                if (item.ItemData is BlendMode)
                {
                    var blendMode = (BlendMode)item.ItemData;
                    _model.PreviewBlendMode(_model.GetCurrentLayer().ID, blendMode);
                }
            }
        }

        /// <summary>
        /// Previews the committed mode again, so the layer shows its real mode after hovering.
        /// </summary>
        private void BlendMouseLeaveExecute()
        {
            _model.PreviewBlendMode(_model.GetCurrentLayer().ID, BlendMode);
        }

        /// <summary>
        /// Unchecks the old item before searching, so at most one item stays checked. The null test
        /// skips data-less entries such as separators. If no item matches the model's mode, the
        /// selection becomes null and nothing is checked.
        /// </summary>
        private void UpdateSelectionBlendMode()
        {
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = false;
            }
            
            BlendModeSelectedMenuItem = _blendModeMenuItems.FirstOrDefault(x => x.ItemData != null && (BlendMode)x.ItemData == BlendMode);
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = true;
            }
        }

        /// <summary>
        /// Separators split the modes into five groups, and each label comes from translating the
        /// enum value's name. Both the lookup list and the bound collection are built from the same
        /// item instances, so checking an item found in one shows in the other.
        /// </summary>
        private void GetBlendModeMenuItems()
        {            
            _blendModeMenuItems = new List<ICommonMenuItem>() {
                new MenuSelectableItem(BlendMode.Normal, TranslatorExtension.Translate(BlendMode.Normal.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Darken, TranslatorExtension.Translate(BlendMode.Darken.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Multiply, TranslatorExtension.Translate(BlendMode.Multiply.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.ColorBurn, TranslatorExtension.Translate(BlendMode.ColorBurn.ToString()), SetBlendModeCommand, PreviewBlendCommand),

                new MenuSeparator(),

                new MenuSelectableItem(BlendMode.Lighten, TranslatorExtension.Translate(BlendMode.Lighten.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Screen, TranslatorExtension.Translate(BlendMode.Screen.ToString()), SetBlendModeCommand, PreviewBlendCommand),

                new MenuSeparator(),
                
                new MenuSelectableItem(BlendMode.Overlay, TranslatorExtension.Translate(BlendMode.Overlay.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.SoftLight, TranslatorExtension.Translate(BlendMode.SoftLight.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.HardLight, TranslatorExtension.Translate(BlendMode.HardLight.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                
                new MenuSeparator(),
                
                new MenuSelectableItem(BlendMode.Difference, TranslatorExtension.Translate(BlendMode.Difference.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Subtract, TranslatorExtension.Translate(BlendMode.Subtract.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                
                new MenuSeparator(),
                
                new MenuSelectableItem(BlendMode.Hue, TranslatorExtension.Translate(BlendMode.Hue.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Color, TranslatorExtension.Translate(BlendMode.Color.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(BlendMode.Luminosity, TranslatorExtension.Translate(BlendMode.Luminosity.ToString()), SetBlendModeCommand, PreviewBlendCommand)};

            BlendModeList = new ObservableCollection<ICommonMenuItem>(_blendModeMenuItems);
        }

		#endregion

	}
}
