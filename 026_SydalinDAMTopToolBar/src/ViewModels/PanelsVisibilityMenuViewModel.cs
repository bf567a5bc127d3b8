/*
 * Maintains the "SHOW" panel-visibility menu of the top toolbar. Four menu items are created once
 * and reused. Whenever TopToolbarEnabledModel announces a view change, a new list is built with
 * the subset of items that suits that view. Item commands only tell the model to change a panel.
 * The check marks follow the visibility actions the model raises back, so the model holds the
 * panel state and the menu mirrors it.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Prism.Commands;
using Sydalin.DAM.TopToolBar.Models;
using System.Collections.ObjectModel;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    public class PanelsVisibilityMenuViewModel : ObservableItem
    {
        #region --  Fields --

        private readonly TopToolbarEnabledModel _topToolbarEnabledModel;

        private ICommonMenuItem _showMenuItem;
        private ICommonMenuItem _stripePanelMenuItem;
        private ICommonMenuItem _rightPanelMenuItem;
        private ICommonMenuItem _imageAttributesMenuItem;
        /// <summary>
        /// Null until the model first raises ViewModuleChanged, and replaced with a new collection
        /// on each change after that.
        /// </summary>
        private ObservableCollection<ICommonMenuItem> _panelsList;

        #endregion
        #region --  Properties --

        public ObservableCollection<ICommonMenuItem> PanelsList
        {
            get => _panelsList;
            private set
            {
                if (!ReferenceEquals(_panelsList, value))
                {
                    _panelsList = value;
                    RaisePropertyChanged();
                }
            }

         }
        #endregion
        #region --  Construction --

        public PanelsVisibilityMenuViewModel(TopToolbarEnabledModel topToolbarEnableModel)
        {
            // Stored before Init, because Init subscribes to this model's events.
            _topToolbarEnabledModel = topToolbarEnableModel;

            Init();
        }

        private void Init()
        {
            _topToolbarEnabledModel.LeftPanelVisibilityChangedAction += OnLeftPanelVisibilityChanged;
            _topToolbarEnabledModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
            _topToolbarEnabledModel.ImageAttributesPanelVisibilityChangedAction += OnImageAttributesPanelVisibilityChanged;
            _topToolbarEnabledModel.ViewModuleChanged += OnModuleChanged;

            // Runs after the subscriptions. Both lists share these item instances, so a check mark
            // set while one view is shown still holds after switching views.
            InitPanelsMenuItemsList();
        }

         private void InitPanelsMenuItemsList()
        {
            // A header entry that cannot be selected; it leads both lists.
            _showMenuItem = new MenuNotSelectableItem(TranslatorExtension.Translate("SHOW"));
            _stripePanelMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Filmstrip"), ChangeStripeVisibilityCommand);
            _rightPanelMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Side Panel"), ChangeRightPanelVisibilityCommand);
            _imageAttributesMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Current Photo Actions"), ChangeImageAttributesPanelVisibilityCommand);
        }

        #endregion
        #region --  Commands --

        #region ChangeStripeVisibilityCommand

        /// <summary>
        /// Created on first access of the property and reused afterwards; the other two commands
        /// follow the same pattern.
        /// </summary>
        private DelegateCommand<ICommonMenuItem> _changeStripeVisibilityCommand;

        public DelegateCommand<ICommonMenuItem> ChangeStripeVisibilityCommand
        {
            get
            {
                return _changeStripeVisibilityCommand ?? (
                    _changeStripeVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeStripeVisibilityCommandExecute));
            }
        }

        /// <summary>
        /// The menu item argument is unused. IsChecked is not set here but in
        /// OnLeftPanelVisibilityChanged, once the model reports the new state.
        /// </summary>
        private void ChangeStripeVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            _topToolbarEnabledModel.StripePanelIsVisibleChanged();
        }

        #endregion
        #region ChangeRightPanelVisibilityCommand

        private DelegateCommand<ICommonMenuItem> _changeRightPanelVisibilityCommand;

        public DelegateCommand<ICommonMenuItem> ChangeRightPanelVisibilityCommand
        {
            get
            {
                return _changeRightPanelVisibilityCommand ?? (
                    _changeRightPanelVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeRightPanelVisibilityCommandExecute));
            }
        }

        /// <summary>
        /// Like the filmstrip command, this leaves the check mark to OnRightPanelVisibilityChanged.
        /// </summary>
        private void ChangeRightPanelVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            _topToolbarEnabledModel.RightPanelIsVisibleChanged();
        }

        #endregion
        #region ChangeImageAttributesPanelVisibilityCommand

        private DelegateCommand<ICommonMenuItem> _changeImageAttributesPanelVisibilityCommand;

        public DelegateCommand<ICommonMenuItem> ChangeImageAttributesPanelVisibilityCommand
        {
            get
            {
                return _changeImageAttributesPanelVisibilityCommand ?? (
                    _changeImageAttributesPanelVisibilityCommand = new DelegateCommand<ICommonMenuItem>(ChangeImageAttributesPanelVisibilityCommandExecute));
            }
        }

        /// <summary>
        /// The check mark is updated later by OnImageAttributesPanelVisibilityChanged.
        /// </summary>
        private void ChangeImageAttributesPanelVisibilityCommandExecute(ICommonMenuItem menuItem)
        {
            _topToolbarEnabledModel.ImageAttributesPanelIsVisibleChanged();
        }

        #endregion
        #endregion
        #region --  Events Handlers --

        /// <summary>
        /// The model's left-panel notification drives the filmstrip item.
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
        /// Gallery gets two items, the header and the side panel. Every other view gets all four,
        /// adding the filmstrip and current photo actions. Each call builds a new collection, so
        /// the reference check in PanelsList always raises PropertyChanged.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum view)
        {
            if (view == NavigationToViewEnum.Gallery)
                PanelsList = GetGalleryPanelsVisibilityMenu();
            else
                PanelsList = GetSingleImagePanelsVisibilityMenu();
        }

        private ObservableCollection<ICommonMenuItem> GetGalleryPanelsVisibilityMenu()
        {
            return new ObservableCollection<ICommonMenuItem>
            {
                _showMenuItem,
                _rightPanelMenuItem
            };

        }

        private ObservableCollection<ICommonMenuItem> GetSingleImagePanelsVisibilityMenu()
        {
            return new ObservableCollection<ICommonMenuItem>
            {
                _showMenuItem,
                _stripePanelMenuItem,
                _rightPanelMenuItem,
                _imageAttributesMenuItem
            };

        }

        #endregion
    }
}
