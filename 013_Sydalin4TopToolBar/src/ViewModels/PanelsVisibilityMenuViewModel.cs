/*
 * Builds the top toolbar's panel visibility menu from a TopToolbarEnabledModel. Init subscribes to
 * the model's three panel visibility events and its view change event, then creates four items
 * once: a "SHOW" heading and three checkable items. Clicking an item asks the model to toggle its
 * panel. The item's check mark changes only when the model raises the matching visibility event
 * back. PanelsList stays null until the first view change; after that the gallery gets the heading
 * and the side panel, and any other view gets all four items.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Prism.Commands;
using Sydalin4.TopToolBar.Models;

namespace Sydalin4.TopToolBar.ViewModels
{
    public class PanelsVisibilityMenuViewModel : ObservableItem
    {
        #region Constructor

        /// <summary>
        /// The model is both the source of the visibility events and the target of the toggle
        /// calls.
        /// </summary>
        public PanelsVisibilityMenuViewModel(TopToolbarEnabledModel topToolbarEnableModel)
        {
            _topToolbarEnabledModel = topToolbarEnableModel;

            Init();
        }

        #endregion

        #region Members

        private readonly TopToolbarEnabledModel _topToolbarEnabledModel;

        private ICommonMenuItem _showMenuItem;
        private ICommonMenuItem _stripePanelMenuItem;
        private ICommonMenuItem _rightPanelMenuItem;
        private ICommonMenuItem _imageAttributesMenuItem;
        private ObservableCollection<ICommonMenuItem> _panelsList;

        #endregion

        #region Properties

        /// <summary>
        /// Each command receives the clicked item as its parameter but does not use it; the model
        /// decides the new state.
        /// </summary>
        public DelegateCommand<ICommonMenuItem> ChangeStripeVisibilityCommand => _changeStripeVisibilityCommand ?? (_changeStripeVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeStripeVisibilityCommandExecute));
        public DelegateCommand<ICommonMenuItem> ChangeRightPanelVisibilityCommand => _changeRightPanelVisibilityCommand ?? (_changeRightPanelVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeRightPanelVisibilityCommandExecute));
        public DelegateCommand<ICommonMenuItem> ChangeImageAttributesPanelVisibilityCommand => _changeImageAttributesPanelVisibilityCommand ?? (_changeImageAttributesPanelVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeImageAttributesPanelVisibilityCommandExecute));

        public ObservableCollection<ICommonMenuItem> PanelsList
        {
            get => _panelsList;
            private set
            {
                if (_panelsList != value)
                {
                    _panelsList = value;
                    RaisePropertyChanged(nameof(PanelsList));
                }
            }
        }

        #endregion

        #region Commands

        private DelegateCommand<ICommonMenuItem> _changeStripeVisibilityCommand;
        private DelegateCommand<ICommonMenuItem> _changeRightPanelVisibilityCommand;
        private DelegateCommand<ICommonMenuItem> _changeImageAttributesPanelVisibilityCommand;

        #endregion

        #region Private methods

        private void Init()
        {
            // The handlers set IsChecked on items that InitPanelsMenuItemsList creates just after
            // these subscriptions, so those fields are filled only once that call has run.
            _topToolbarEnabledModel.LeftPanelVisibilityChangedAction += OnLeftPanelVisibilityChanged;
            _topToolbarEnabledModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
            _topToolbarEnabledModel.ImageAttributesPanelVisibilityChangedAction += OnImageAttributesPanelVisibilityChanged;
            _topToolbarEnabledModel.ViewModuleChanged += OnModuleChanged;

            InitPanelsMenuItemsList();
        }

        private void InitPanelsMenuItemsList()
        {
            _showMenuItem = new MenuNotSelectableItem(TranslatorExtension.Translate("SHOW"));
            // This Filmstrip item's check mark is driven by the model's left panel event.
            _stripePanelMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Filmstrip"), ChangeStripeVisibilityCommand);
            _rightPanelMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Side Panel"), ChangeRightPanelVisibilityCommand);
            _imageAttributesMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Current Photo Actions"), ChangeImageAttributesPanelVisibilityCommand);
        }

        private void ChangeStripeVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            // This is only a request; IsChecked is updated later by OnLeftPanelVisibilityChanged
            // when the model reports back.
            _topToolbarEnabledModel.StripePanelIsVisibleChanged();
        }

        private void ChangeRightPanelVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            _topToolbarEnabledModel.RightPanelIsVisibleChanged();
        }

        private void ChangeImageAttributesPanelVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            _topToolbarEnabledModel.ImageAttributesPanelIsVisibleChanged();
        }

        /// <summary>
        /// For example, a false from the model unchecks Filmstrip in both menu lists, because both
        /// lists hold the same item object.
        /// </summary>
        private void OnLeftPanelVisibilityChanged(bool isVisible)
        {
            _stripePanelMenuItem.IsChecked = isVisible;
        }

        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            _rightPanelMenuItem.IsChecked = isVisible;
        }

        private void OnImageAttributesPanelVisibilityChanged(bool isVisible)
        {
            _imageAttributesMenuItem.IsChecked = isVisible;
        }

        /// <summary>
        /// Only Gallery gets the short menu; every other enum value gets the full single-image
        /// menu.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum view)
        {
            if(view == NavigationToViewEnum.Gallery)
            {
                PanelsList = GetGalleryPanelsVisibilityMenu();
            }
            else
            {
                PanelsList = GetSingleImagePanelsVisibilityMenu();
            }
        }

        /// <summary>
        /// A new collection is made on each call, so the reference check in the PanelsList setter
        /// passes and the view is notified. The items themselves are shared, so check marks survive
        /// the switch.
        /// </summary>
        private ObservableCollection<ICommonMenuItem> GetGalleryPanelsVisibilityMenu()
        {
            return new ObservableCollection<ICommonMenuItem>(){ _showMenuItem, _rightPanelMenuItem };
        }

        private ObservableCollection<ICommonMenuItem> GetSingleImagePanelsVisibilityMenu()
        {
            // This order is the display order: heading, Filmstrip, Side Panel, Current Photo
            // Actions.
            return new ObservableCollection<ICommonMenuItem>() { _showMenuItem, _stripePanelMenuItem, _rightPanelMenuItem, _imageAttributesMenuItem };
        }

        #endregion
    }
}
