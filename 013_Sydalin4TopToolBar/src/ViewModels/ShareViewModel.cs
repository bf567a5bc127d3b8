/*
 * Supplies the top toolbar's share drop-down and whether it is enabled. The constructor stores a
 * TopToolbarEnabledModel. Init then creates a ShareModesModel, subscribes to the toolbar model's
 * ShareVisibilityChanged and builds the menu. Each menu command is a DelegateCommand created on
 * first read, and its execute and can-execute methods belong to the ShareModesModel, so that model
 * must exist before any command is read. The menu lists export, a separator, then the mail and
 * SmugMug items with icons.
 */
using System;
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Sydalin4.TopToolBar.Models;
using Prism.Commands;

namespace Sydalin4.TopToolBar.ViewModels
{
    public class ShareViewModel : ObservableItem
    {
        #region ShareModesPopupMenu

        public ObservableCollection<ICommonMenuItem> ShareModesPopupMenu 
        {
            get => _shareModesPopupMenu;

            set
            {
                _shareModesPopupMenu = value;
                RaisePropertyChanged(nameof(ShareModesPopupMenu));
            }
        }

        /// <summary>
        /// Set only from OnShareVisibilityChanged; the setter notifies only on a real change.
        /// </summary>
        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            set
            {
                if (_isShareEnabled != value)
                {
                    _isShareEnabled = value;
                    RaisePropertyChanged(nameof(IsShareEnabled));
                }
            }
        }

        #endregion

        #region Constructor

        public ShareViewModel( TopToolbarEnabledModel topToolbarEnabledModel)
        {
            _topToolbarEnabledModel = topToolbarEnabledModel;

            Init();
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is bound to the ShareModesModel instance present at first read; replacing
        /// _shareModesModel later would not affect a command already created.
        /// </summary>
        public DelegateCommand ExportImageCommand =>
            _exportImageCommand ?? (_exportImageCommand = new DelegateCommand(_shareModesModel.ExportImage, 
            _shareModesModel.GetExportImageCanExecute));

        public DelegateCommand ShareMailCommand =>
            _shareMailCommand ?? (_shareMailCommand = new DelegateCommand(_shareModesModel.ShareMail,
            _shareModesModel.GetShareMailImageCanExecute));

        public DelegateCommand ShareSmugMugCommand =>
            _shareSmugMugCommand ?? (_shareSmugMugCommand = new DelegateCommand(_shareModesModel.ShareSmugMug,
            _shareModesModel.GetShareSmugMugCanExecute));

        #endregion

        #region Commands' definitions

        private ObservableCollection<ICommonMenuItem> _shareModesPopupMenu;
        private DelegateCommand _exportImageCommand;
        private DelegateCommand _shareMailCommand;
        private DelegateCommand _shareSmugMugCommand;
        private ShareModesModel _shareModesModel;
        private readonly TopToolbarEnabledModel _topToolbarEnabledModel;
        private bool _isShareEnabled;

        #endregion

        #region Init

        private void Init()
        {
            // This must come before InitShareModesPopupMenu, whose first item reads
            // ExportImageCommand and so builds a delegate over this model.
            _shareModesModel = new ShareModesModel();

            _topToolbarEnabledModel.ShareVisibilityChanged += OnShareVisibilityChanged;

            InitShareModesPopupMenu();
        }

        private void InitShareModesPopupMenu()
        {
            // Assigning through the property raises PropertyChanged before the items are added.
            // The later Adds reach the view through the collection's own change notifications.
            ShareModesPopupMenu = new ObservableCollection<ICommonMenuItem>();

            // default(NavigationToViewEnum) is the enum's zero value, and it fills the view
            // argument of the same constructor form the icon items use below.
            var exportToPhotoshopSelectableItem = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("Export to Image..."), ExportImageCommand);

            ShareModesPopupMenu.Add(exportToPhotoshopSelectableItem);

            var separator = new MenuSeparator();

            ShareModesPopupMenu.Add(separator);

            // Icons load from pack URIs in the Sydalin.DAM.TopToolbar assembly; the numbers after
            // each icon are passed with it as its two dimensions.
            Uri imageFile = new Uri(@"pack://application:,,,/Sydalin.DAM.TopToolbar;component/Resources/mail_icon@2x.png", UriKind.Absolute);
            // BitmapImage given a Uri starts loading the resource here, while the view model is
            // being built.
            var mailIcon = new System.Windows.Media.Imaging.BitmapImage(imageFile);
            var shareMailSelectableItem = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("Mail"), ShareMailCommand, mailIcon, 14, 15);
            
            ShareModesPopupMenu.Add(shareMailSelectableItem);

            imageFile = new Uri(@"pack://application:,,,/Sydalin.DAM.TopToolbar;component/Resources/smug_mug@2x.png", UriKind.Absolute);
            var smugmugIcon = new System.Windows.Media.Imaging.BitmapImage(imageFile);
            var shareSmugMugSelectableItem = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("SmugMug"), ShareSmugMugCommand, smugmugIcon, 14, 14);

            ShareModesPopupMenu.Add(shareSmugMugSelectableItem);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies the toolbar model's flag into IsShareEnabled so the bound share button follows
        /// it.
        /// </summary>
        private void OnShareVisibilityChanged(bool isEnabled)
        {
            IsShareEnabled = isEnabled;
        }

        #endregion
    }
}
