/*
 * Keeps four import menu switches that are on except while an import-edit or PerfectlyClear view
 * is shown. On each NavigationToModuleEvent, delivered on the UI thread, every flag is reset to
 * true and the current module is read from NavigationManager. All four are cleared together for
 * those views, then MenuEnabledChanged is raised.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Logics.EventContainer;
using Prism.Events;
using System;

namespace Sydalin.DAM.TopToolBar.Models
{
    /// <summary>
    /// Describes the import menu behaviors
    /// </summary>
    internal class ImportModel
    {
        private readonly IEventAggregator _eventAggregator;

        #region Public methods
        public ImportModel()
        {
            _eventAggregator = EventInstance.EventAggregator;

            Init();
        }

        internal event Action MenuEnabledChanged;

        /// <summary>
        /// The four flags always change together; listeners read them after MenuEnabledChanged.
        /// </summary>
        internal bool IsMenuEnabled { get; private set; }

        internal bool IsImportImagesEnabled { get; private set; }

        internal bool IsOpenImagesEnabled { get; private set; }

        internal bool IsAddReferencedFolderEnabled { get; private set; }
        #endregion

        #region Private methods
        private void Init()
        {
            IsMenuEnabled = true;

            IsImportImagesEnabled = true;
            IsOpenImagesEnabled = true;
            IsAddReferencedFolderEnabled = true;

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            // Resetting first is what re-enables the menu when leaving a disabling view; the view
            // argument is ignored in favour of NavigationManager's current module.
            IsMenuEnabled = true;
            IsImportImagesEnabled = true;
            IsOpenImagesEnabled = true;
            IsAddReferencedFolderEnabled = true;

            NavigationToViewEnum currentView = NavigationManager.Instance.GetCurrentModule();
            // Import is turned off while import edits or the PerfectlyClear editor are open; the
            // Sydalin editor views keep it on.
            if(currentView == NavigationToViewEnum.EditImports ||
                currentView == NavigationToViewEnum.EditImportsWarning ||
                currentView == NavigationToViewEnum.EditImportBackup ||
                currentView == NavigationToViewEnum.PerfectlyClearEditor)
            {
                IsMenuEnabled = false;
                IsImportImagesEnabled = false;
                IsOpenImagesEnabled = false;
                IsAddReferencedFolderEnabled = false;
            }

            // Raised after every navigation, even when the flags keep their values.
            MenuEnabledChanged?.Invoke();
        }
        #endregion
    }
}
