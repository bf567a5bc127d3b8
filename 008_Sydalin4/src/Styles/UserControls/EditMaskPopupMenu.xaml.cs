/*
 * Drives a toggle button and a popup menu for picking a mask mode on one layer, keeping the
 * button's checked state, the popup's open state and a mode-selected flag in step with the current
 * module and the current layer. Navigation and layer-change events from the shared event
 * aggregator feed CheckSelected and SetSelectionByNavigation, which update these flags. A guard
 * field stops the resulting IsBrushButtonChecked callback from starting another navigation. User
 * toggles go the other way: CheckMode hides the popup and returns to Move, re-enters the current
 * mask mode, or opens the popup. Menu items are built on load, filtered by permission, and each
 * one runs ChangeSelectCommand before asking MaskModesManager to switch modes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Prism.Commands;
using Prism.Events;

using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using static Common.Infrastructure.Logics.EventContainer;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Common.Localizer.Helpers;
using Common.Core.Events.DocumentEvents;

namespace Sydalin4.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for EditMaskPopupMenu.xaml
    /// </summary>
    public partial class EditMaskPopupMenu : UserControl
    {
        /// <summary>
        /// Runs with the control's DataContext before any mode switch; the null-conditional calls
        /// skip it when nothing is bound.
        /// </summary>
        public static readonly DependencyProperty ChangeSelectCommandProperty =
            DependencyProperty.Register("ChangeSelectCommand", typeof(DelegateCommand<object>), typeof(EditMaskPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty =
            DependencyProperty.Register("IsBrushButtonEnable", typeof(bool), typeof(EditMaskPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register("IsButtonVisible", typeof(bool), typeof(EditMaskPopupMenu), new PropertyMetadata(true));

        /// <summary>
        /// ID of the layer this control belongs to; changing it rechecks the last layer cached from
        /// CurrentLayoutChanged, so the selection updates without waiting for a new event.
        /// </summary>
        public static readonly DependencyProperty IdLayoutProperty = DependencyProperty.Register("IdLayout",
            typeof(uint), typeof(EditMaskPopupMenu), new PropertyMetadata((uint)0, OnLayoutIdChanged));

        /// <summary>
        /// Written only through SetModeSelected, from navigation or layer changes; it is true when
        /// this layer is current and a mask mode is active.
        /// </summary>
        public static readonly DependencyProperty IsModeSelectedProperty = DependencyProperty.Register("IsModeSelected",
            typeof(bool), typeof(EditMaskPopupMenu), new PropertyMetadata(false));

        /// <summary>
        /// Items shown in the popup; InitPopupMenuList replaces the collection with a new one from
        /// OnLoaded.
        /// </summary>
        public static readonly DependencyProperty PopupMenuListProperty = DependencyProperty.Register("PopupMenuList",
            typeof(ObservableCollection<ICommonMenuItem>), typeof(EditMaskPopupMenu), new PropertyMetadata(new ObservableCollection<ICommonMenuItem>()));

        /// <summary>
        /// Each change runs CheckButtonState, so closing the popup outside a mask mode also
        /// unchecks the button.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen",
            typeof(bool), typeof(EditMaskPopupMenu), new PropertyMetadata(false, OnIsPopupOpenChanged));


        /// <summary>
        /// Each change runs CheckMode, whether the user toggled the button or the navigation code
        /// set it; with no default given, it starts false.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty = DependencyProperty.Register("IsBrushButtonChecked",
            typeof(bool), typeof(EditMaskPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged));

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set while SetSelectionByNavigation changes the button, so CheckMode treats that change
        /// as bookkeeping and does not navigate.
        /// </summary>
        private bool _changeBrushButtonCheckedByNavigation;

        /// <summary>
        /// Last layer reported by CurrentLayoutChanged; it is null until the first event, and
        /// CheckSelected treats null as not selected.
        /// </summary>
        private ILayout _selectedLayout;

        public EditMaskPopupMenu()
        {
            // Fetched before Init runs, because the subscriptions in Init need the aggregator.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            InitializeComponent();
            Init();
            // A context menu is outside the control's visual tree; sharing the control's name
            // scope lets ElementName references inside the menu find this control's elements.
            NameScope.SetNameScope(contextMenu, NameScope.GetNameScope(this));
        }

        public DelegateCommand<object> ChangeSelectCommand
        {
            get => (DelegateCommand<object>)GetValue(ChangeSelectCommandProperty);
            set => SetValue(ChangeSelectCommandProperty, value);
        }

        public bool IsModeSelected
        {
            get => (bool)GetValue(IsModeSelectedProperty);
            set => SetValue(IsModeSelectedProperty, value);
        }

        public uint IdLayout
        {
            get => (uint)GetValue(IdLayoutProperty);
            set => SetValue(IdLayoutProperty, value);
        }

        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }
        public bool IsBrushButtonEnable
        {
            get => (bool)GetValue(IsBrushButtonEnableProperty);
            set => SetValue(IsBrushButtonEnableProperty, value);
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public bool IsBrushButtonChecked
        {
            get => (bool)GetValue(IsBrushButtonCheckedProperty);
            set => SetValue(IsBrushButtonCheckedProperty, value);
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuList
        {
            get => (ObservableCollection<ICommonMenuItem>)GetValue(PopupMenuListProperty);
            set => SetValue(PopupMenuListProperty, value);
        }

        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is EditMaskPopupMenu popup)
            {
                popup.CheckMode();
            }
        }

        /// <summary>
        /// Example: the user checks the button while the current module is not a mask mode, and
        /// ShowPopup opens the menu; the user checks it during a mask mode, and ChangeSelect
        /// reselects this layer; the user unchecks it while this layer is selected in a mask mode,
        /// and the popup hides and the app navigates to Move.
        /// </summary>
        private void CheckMode()
        {
            // Here the flag is consumed, and only the popup is hidden, so a state change made by
            // navigation does not trigger a second navigation.
            if (_changeBrushButtonCheckedByNavigation)
            {
                _changeBrushButtonCheckedByNavigation = false;
                HidePopup();
                return;
            }

            if (!IsBrushButtonChecked)
            {
                HidePopup();

                // Only a layer whose mode is selected leaves the mask mode, so unchecking another
                // layer's button does not move the app.
                if (IsModeSelected && IsMaskMode())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
                }
            }
            else
            {
                if (IsMaskMode())
                {
                    ChangeSelect(DataContext);
                }
                else
                {
                    ShowPopup();
                }
            }




        }

        private void HidePopup()
        {
            SetValue(IsPopupOpenProperty, false);
        }

        private void ShowPopup()
        {
            SetValue(IsPopupOpenProperty, true);
        }

        /// <summary>
        /// Returns early when the value is unchanged, so no redundant write is made.
        /// </summary>
        private void SetModeSelected(bool isModeSelected)
        {
            if (IsModeSelected == isModeSelected)
            {
                return;
            }

            SetValue(IsModeSelectedProperty, isModeSelected);
        }

        /// <summary>
        /// SetValue with an equal value raises no change callback anyway, so CheckMode runs only on
        /// a real transition.
        /// </summary>
        private void CheckedButton()
        {
            if (IsBrushButtonChecked)
            {
                return;
            }

            SetValue(IsBrushButtonCheckedProperty, true);
        }

        private void UncheckedButton()
        {
            if (!IsBrushButtonChecked)
            {
                return;
            }

            SetValue(IsBrushButtonCheckedProperty, false);
        }

        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is EditMaskPopupMenu popup)
            {
                popup.CheckButtonState();
            }
        }

        /// <summary>
        /// Closing the popup outside a mask mode unchecks the button, which runs CheckMode again
        /// with the button off.
        /// </summary>
        private void CheckButtonState()
        {
            if (!IsPopupOpen && !IsMaskMode())
            {
                UncheckedButton();
                return;
            }

        }

        /// <summary>
        /// Uses the cached layer, because an ID change carries no layer of its own.
        /// </summary>
        private static void OnLayoutIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is EditMaskPopupMenu brushSelector)
            {
                brushSelector.CheckSelected(brushSelector._selectedLayout);
            }
        }

        /// <summary>
        /// Sets the guard, updates IsModeSelected and the button, then clears the guard. HidePopup
        /// is called directly, and the flag is cleared at the end, because when the button already
        /// had the requested state no callback ran to do either.
        /// </summary>
        private void SetSelectionByNavigation(bool state)
        {
            _changeBrushButtonCheckedByNavigation = true;
            SetModeSelected(state);
            if (state)
            {
                CheckedButton();
                HidePopup();
            }
            else
            {
                UncheckedButton();
            }
            _changeBrushButtonCheckedByNavigation = false;
        }

        /// <summary>
        /// A null layer, or a layer with another ID, deselects this control. A matching layer
        /// selects it only while the current module counts as a mask mode and otherwise leaves the
        /// state alone. Example: with IdLayout 3, a layer with ID 5 unchecks the button, while a
        /// layer with ID 3 during a mask mode checks it.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            if (layout == null || layout.ID != IdLayout)
            {
                SetSelectionByNavigation(false);
                return;
            }

            if (layout.ID == IdLayout)
            {
                if (IsMaskMode())
                {
                    SetSelectionByNavigation(true);
                }
            }
        }

        /// <summary>
        /// Each menu action first runs ChangeSelectCommand with the DataContext and then switches
        /// mode; the menu item's parameter is ignored.
        /// </summary>
        private void Brush(object parameter)
        {
            ChangeSelectCommand?.Execute(DataContext);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush);
        }

        private void Gradient(object parameter)
        {
            ChangeSelectCommand?.Execute(DataContext);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
        }

        private void Radial(object parameter)
        {
            ChangeSelectCommand?.Execute(DataContext);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask);
        }

        /// <summary>
        /// Unlike the other actions, this passes the control's layer ID to the manager instead of
        /// navigating to a mode.
        /// </summary>
        private void Luminosity(object parameter)
        {
            ChangeSelectCommand?.Execute(DataContext);
            MaskModesManager.Instance.SetLuminosityMask(IdLayout);
        }

        /// <summary>
        /// Called from CheckMode when the button is checked during a mask mode; it reselects this
        /// layer and then calls NavigateToActualMode.
        /// </summary>
        private void ChangeSelect(object parameter)
        {
            ChangeSelectCommand?.Execute(DataContext);
            MaskModesManager.Instance.NavigateToActualMode();
        }

        private void Init()
        {
            // The handlers set dependency properties, so they run on the UI thread; false makes
            // Prism keep only a weak reference, so the subscription does not keep the control
            // alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
        }

        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            // The selection is recomputed only from whether the target module is a mask mode,
            // whatever the current layer is.
            var state = IsMaskMode(mode);

            SetSelectionByNavigation(state);
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // Cached so that a later IdLayout change can recheck against it.
            _selectedLayout = layout;
            CheckSelected(layout);

        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitPopupMenuList();
        }

        /// <summary>
        /// Brush is always added, while the radial, gradient and luminosity entries depend on their
        /// permissions, and a separator comes before luminosity. With all permissions the list is
        /// Brush, Radial, Gradient, separator, Luminosity.
        /// </summary>
        private void InitPopupMenuList()
        {
            PopupMenuList = new ObservableCollection<ICommonMenuItem>();

            PopupMenuList.Add(new MenuSelectableItem
            {
                Name = TranslatorExtension.Translate("Brush"),
                Command = new DelegateCommand<object>(Brush),
                ImageWidth = 15,
                ImageHeight = 13,
                Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/brush@2x.png", UriKind.Absolute))
            });
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialGradientMask))
            {
                PopupMenuList.Add(new MenuSelectableItem
                {
                    Name = TranslatorExtension.Translate("Radial Mask"),
                    Command = new DelegateCommand<object>(Radial),
                    ImageWidth = 15,
                    ImageHeight = 15,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/radial@2x.png", UriKind.Absolute))
                });
            }
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LinearGradientMask))
            {
                PopupMenuList.Add(new MenuSelectableItem
                {
                    Name = TranslatorExtension.Translate("Gradient Mask"),
                    Command = new DelegateCommand<object>(Gradient),
                    ImageWidth = 15,
                    ImageHeight = 13,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/gradient@2x.png", UriKind.Absolute))
                });
            }
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminosityMask))
            {
                PopupMenuList.Add(new MenuSeparator());
                PopupMenuList.Add(new MenuSelectableItem
                {
                    Name = TranslatorExtension.Translate("Luminosity Mask"),
                    Command = new DelegateCommand<object>(Luminosity),
                    ImageWidth = 15,
                    ImageHeight = 15,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png", UriKind.Absolute))
                });
            }
        }

        /// <summary>
        /// Reads the current module from NavigationManager; the method is static because it uses no
        /// instance state.
        /// </summary>
        private static bool IsMaskMode()
        {
            NavigationToViewEnum mode = NavigationManager.Instance.GetCurrentModule();
            return IsMaskMode(mode);
        }

        private static bool IsMaskMode(NavigationToViewEnum mode)
        {
            return MaskModesManager.Instance.IsMaskMode(mode);
        }
    }
}
