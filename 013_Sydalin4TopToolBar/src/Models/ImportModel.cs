/*
 * Tracks whether the import menu and its three entries are enabled, based on the module that is
 * current. The constructor takes the shared event aggregator, turns every flag on and subscribes
 * to navigation on the UI thread. Each navigation recomputes the flags and then raises
 * MenuEnabledChanged so listeners can re-read them. All four flags always take the same value.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Sydalin4.TopToolBar.Models
{
    class ImportModel
    {
        private readonly IEventAggregator _eventAggregator;

        public ImportModel()
        {
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;
            this.Init();
        }

        internal event Action MenuEnabledChanged;

        internal bool IsMenuEnabled { get; private set; }
        internal bool IsImportImagesEnabled { get; private set; }
        internal bool IsOpenImagesEnabled { get; private set; }
        internal bool IsAddReferencedFolderEnabled { get; private set; }
     
        void Init()
        {
            this.IsMenuEnabled = true;
            this.IsImportImagesEnabled = true;
            this.IsOpenImagesEnabled = true;
            this.IsAddReferencedFolderEnabled = true;

            // Passing false keeps only a weak reference to the handler, so this subscription does
            // not by itself keep the model alive.
            this._eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
        }

        void OnNavigationToModule(NavigationToViewEnum view)
        {
            // The module comes from NavigationManager, not from the event's view argument.
            var model = NavigationManager.Instance.GetCurrentModule();

            // All flags are turned back on here, then cleared again for the screens below.
            this.IsMenuEnabled = true;
            this.IsImportImagesEnabled = true;
            this.IsOpenImagesEnabled = true;
            this.IsAddReferencedFolderEnabled = true;
            if (model == NavigationToViewEnum.Preview || 
                model == NavigationToViewEnum.OrganizeSingleImage || 
                model == NavigationToViewEnum.MonitorSingleImage||
                model == NavigationToViewEnum.VirtualFolderEditor)
            {
                this.IsMenuEnabled = false;
                this.IsImportImagesEnabled = false;
                this.IsOpenImagesEnabled = false;
                this.IsAddReferencedFolderEnabled = false;
            }

            // Raised only once the flags are settled; the null-conditional call skips it when
            // nothing listens.
            this.MenuEnabledChanged?.Invoke();
        }
    }
}
