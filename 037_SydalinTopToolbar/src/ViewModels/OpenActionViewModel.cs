/*
 * Builds the open-action popup menu and exposes the commands its items run. Both commands forward
 * execution and enablement to an OpenActionModel. The constructor creates the model first and then
 * fills the menu, so the lazily created commands can bind to it. The batch entry appears only when
 * batch-processing permission is enabled at construction time.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.TopToolbar.Models;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace Sydalin.TopToolbar.ViewModels
{
    public class OpenActionViewModel : ObservableItem
    {
        #region Private Members

        /// <summary>
        /// Created in Init before any command getter runs; the command properties dereference it,
        /// so reading them earlier would throw.
        /// </summary>
        private OpenActionModel model;
        private ObservableCollection<ICommonMenuItem> openActionMenuItems;
        private DelegateCommand openCommand;
        private DelegateCommand batchCommand;

        #endregion

        #region Properties

        public ObservableCollection<ICommonMenuItem> OpenActionMenuItems
        {
            get { return openActionMenuItems; }
            set
            {
                openActionMenuItems = value;
                RaisePropertyChanged(nameof(OpenActionMenuItems));
            }
        }

        public DelegateCommand OpenCommand
        {
            // Created once on first read and cached, so the menu item and any binding share one
            // command whose enablement comes from the model.
            get { return openCommand ?? (openCommand = new DelegateCommand(model.OpenCommandExecute, model.GetOpenCommandCanExecute)); }
        }

        public DelegateCommand BatchCommand
        {
            get { return batchCommand ?? (batchCommand = new DelegateCommand(model.BatchCommandExecute, model.GetBatchCommandCanExecute)); }
        }

        #endregion

        #region Constructor

        public OpenActionViewModel()
        {
            Init();
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            model = new OpenActionModel();
            InitItems();
        }

        private void InitItems()
        {
            OpenActionMenuItems = new ObservableCollection<ICommonMenuItem>();

            BitmapImage open = new BitmapImage(new System.Uri("pack://application:,,,/Sydalin.TopToolbar;component/Resources/open@2x.png", System.UriKind.Absolute));

            OpenActionMenuItems.Add(new MenuSelectableItem(NavigationToViewEnum.None, "Open Image...".Translate(), OpenCommand, open, 14, 11));

            // Checked only here, so a permission change after construction does not add or remove
            // the batch item.
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.BatchProcessing))
            {
                BitmapImage batch = new BitmapImage(new System.Uri("pack://application:,,,/Sydalin.TopToolbar;component/Resources/batch@2x.png", System.UriKind.Absolute));

                OpenActionMenuItems.Add(new MenuSelectableItem(NavigationToViewEnum.None, "Batch Processing...".Translate(), BatchCommand, batch, 14, 13));
            }
        }

        #endregion
    }
}
