/*
 * Backs the panel's "More" button and its context menu of adjustment and histogram commands. The
 * constructor subscribes to histogram visibility changes and wraps the shared mediator commands as
 * delegate commands. Only then does it build the menu, because the menu items take those commands.
 * The histogram item starts checked from the settings and afterwards follows
 * HistogramVisibilityChangedEvent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.Plugin;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;
using Prism.Commands;
using Prism.Events;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
    public class MenuButtonViewModel : ObservableItem, IPanelButtonViewModel
    {
        private readonly IDAMSettings _settings;
        private ICommonMenuItem _showHideLayerMenuItem;

        public ObservableCollection<ICommonMenuItem> MoreContextMenuItems { get; set; }

        public DelegateCommand HistogramCommand { get; }

        public DelegateCommand ResetAdjustmentsCommand { get; }

        public DelegateCommand CopyAdjustmentsCommand { get; }

        public DelegateCommand PasteAdjustmentsCommand { get; }

        public DelegateCommand SyncAdjustmentsCommand { get; }

        public string ToolTipText => "More".Translate();

        /// <summary>
        /// Translated once, because field initialisers run before the constructor body; ToolTipText
        /// above translates again on every read.
        /// </summary>
        private readonly string _showHistogramPanel = "Show Histogram".Translate();

        public MenuButtonViewModel(IDAMSettings settings)
        {
            _settings = settings;
            // The handler runs on the UI thread. The false argument makes Prism keep only a weak
            // reference to the subscriber, so the subscription does not keep this view model
            // alive.
            EventContainer.EventInstance.EventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread, false);
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            var damMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();

            HistogramCommand = mediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ToDelegateCommand();
            ResetAdjustmentsCommand = damMediator.GalleryCommands.ResetAdjustment.ToDelegateCommand();
            CopyAdjustmentsCommand = damMediator.GalleryCommands.CopyAdjustment.ToDelegateCommand();
            PasteAdjustmentsCommand = damMediator.GalleryCommands.PasteAdjustment.ToDelegateCommand();
            SyncAdjustmentsCommand = damMediator.GalleryCommands.SyncAdjustment.ToDelegateCommand();
            Init();
        }

        private void Init()
        {
            MoreContextMenuItems = new ObservableCollection<ICommonMenuItem>();
            InitMoreMenu();
        }

        private void InitMoreMenu()
        {
            // Kept in a field so the visibility event can update its check mark later without
            // rebuilding the menu.
            _showHideLayerMenuItem = new MenuSelectableItem(_showHistogramPanel, HistogramCommand) { IsChecked = _settings.IsHistogramVisible };
            var menuCollection = new List<ICommonMenuItem>
            {
                new MenuSelectableItem("Reset Adjustments".Translate(), ResetAdjustmentsCommand),
                new MenuSeparator()
            };
            // In plugin mode the menu holds only Reset, a separator and the histogram item.
            // Otherwise Sync, Copy and Paste go between them, each group followed by a separator.
            if (!PluginHelper.Instance.IsPluginMode)
            {
                menuCollection.Add(new MenuSelectableItem("Sync Adjustments".Translate(), SyncAdjustmentsCommand));
                menuCollection.Add(new MenuSeparator());
                menuCollection.Add(new MenuSelectableItem("Copy Adjustments".Translate(), CopyAdjustmentsCommand));
                menuCollection.Add(new MenuSelectableItem("Paste Adjustments".Translate(), PasteAdjustmentsCommand));
                menuCollection.Add(new MenuSeparator());
            }
            menuCollection.Add(_showHideLayerMenuItem);

            // The property raises no change notification, so bindings only see a value set, as
            // here, during construction.
            MoreContextMenuItems = new ObservableCollection<ICommonMenuItem>(menuCollection);
        }

        private void OnHistogramVisibilityChangedEvent(bool state)
        {
            // Sets the check mark to the reported visibility, so it stays correct whichever
            // control changed it.
            _showHideLayerMenuItem.IsChecked = state;
        }
    }
}
