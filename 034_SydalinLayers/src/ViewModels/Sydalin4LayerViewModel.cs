/*
 * Backs a single row in the layer list. At construction it builds the blend-mode menu and a popup
 * menu whose contents depend on whether the layer is the base layer. It also holds the layer's
 * filter strength as a whole-number percent. Two commands send that percent to the layer model as
 * a fraction, either as a preview or as a committed change. IsChanged re-checks the layer's filter
 * group and resets the percent to 100 when nothing has changed.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.Core.Documents;
using MiplWrapper;
using Prism.Commands;
using System.Collections.ObjectModel;

namespace Sydalin.Layers.VIewModels
{
    public class Sydalin4LayerViewModel : LayerViewModelBase
    {
        private ObservableCollection<ICommonMenuItem> _blendModeList;

        public ObservableCollection<ICommonMenuItem> BlendModeList
        {
            get { return _blendModeList; }
            set
            {
                // Reassigning the same collection instance raises no notification.
                if (_blendModeList != value)
                {
                    _blendModeList = value;
                    RaisePropertyChanged(nameof(BlendModeList));
                }
            }
        }

        /// <summary>
        /// isLocked is handed to the base class; the collection view model passes true only for the
        /// first (original) layer.
        /// </summary>
        public Sydalin4LayerViewModel(ILayer layer, SydalinImageDocument document, bool isLocked = false) : base(layer,
            document, isLocked)
        {
            InitPopupMenu();
            // Converts the layer's fraction to a truncated percent; for example, 0.756 becomes 75.
            _filtersAmount = (int)(_layer.FiltersAmount * 100);
        }

        private int _filtersAmount;

        public int FiltersAmount
        {
            get { return _filtersAmount; }
            set
            {
                // Unlike BlendModeList, this raises a change on every set, even when the value is
                // the same.
                _filtersAmount = value;
                RaisePropertyChanged(nameof(FiltersAmount));
            }
        }

        public bool IsChanged
        {
            get
            {
                // A null layer or filter group counts as unchanged.
                bool isAnyFilterChanged = _layer?.FiltersGroup?.GetIsAnyFilterChanged() ?? false;
                if (!isAnyFilterChanged)
                {
                    // The getter has a side effect: whenever no filter reports a change, the
                    // amount snaps back to 100 and notifies.
                    FiltersAmount = 100;
                }

                return isAnyFilterChanged;
            }
        }

        private DelegateCommand _filtersAmountChangedCommand;

        public DelegateCommand FiltersAmountChangedCommand
        {
            get =>
                _filtersAmountChangedCommand ??
                (_filtersAmountChangedCommand = new DelegateCommand(FiltersAmountChangedCommandExecute));
        }

        private DelegateCommand _previewFiltersAmountChangedCommand;

        public DelegateCommand PreviewFiltersAmountChangedCommand
        {
            get =>
                _previewFiltersAmountChangedCommand ??
                (_previewFiltersAmountChangedCommand =
                    new DelegateCommand(PreviewFiltersAmountChangedCommandExecute));
        }

        /// <summary>
        /// Bindings re-read IsChanged after this, which may in turn reset FiltersAmount.
        /// </summary>
        internal void RaiseIsChanged()
        {
            RaisePropertyChanged(nameof(IsChanged));
        }

        private void InitBaseLayerMenu()
        {
            PopupMenuLayer.Add(new MenuSelectableItem("Duplicate Layer".Translate(), CopyLayerCommand));
        }


        /// <summary>
        /// The blend-mode list and its selection are set up before PopupMenuLayer is created. The
        /// base layer gets only the Duplicate entry and returns early; every other layer gets
        /// InitLayerMenu instead.
        /// </summary>
        private void InitPopupMenu()
        {
            InitBlendModeMenuItems();
            BlendModeList = new ObservableCollection<ICommonMenuItem>(_blendModeMenuItems);

            UpdateSelectionBlendMode();

            PopupMenuLayer = new ObservableCollection<ICommonMenuItem>();

            if (_layer.IsBaseLayer)
            {
                InitBaseLayerMenu();
                return;
            }

            InitLayerMenu();
        }

        private void FiltersAmountChangedCommandExecute()
        {
            // Percent to fraction on commit; for example, 40 becomes 0.4.
            _layerModel.SetFiltersAmount(ID, FiltersAmount / 100.0);
        }

        private void PreviewFiltersAmountChangedCommandExecute()
        {
            // Same conversion, but it goes to the preview path, which carries no cancellation
            // token.
            _layerModel.PreviewSetFiltersAmount(ID, FiltersAmount / 100.0);
        }
    }
}
