/*
 * Provides the top toolbar's share drop-down and its enabled flag. Init creates a ShareModesModel,
 * subscribes to the toolbar model's share-visibility event, and fills the popup. The popup holds
 * export, a separator, then mail and SmugMug entries with icons. Each command is built lazily from
 * the share model's execute and can-execute methods, so the share model must exist before any
 * command property is read.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Sydalin.DAM.TopToolBar.Models;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    public class ShareViewModel : ObservableItem
    {
        private ObservableCollection<ICommonMenuItem> _shareModesPopupMenu;
        private DelegateCommand _exportImageCommand;
        private DelegateCommand _shareMailCommand;
        private DelegateCommand _shareSmugMugCommand;
        /// <summary>
        /// Assigned in Init and not readonly; it must be set before ExportImageCommand,
        /// ShareMailCommand or ShareSmugMugCommand is first read.
        /// </summary>
        private ShareModesModel _shareModesModel;
        private readonly TopToolbarEnabledModel _topToolbarEnabledModel;
        private bool _isShareEnabled;

        public ObservableCollection<ICommonMenuItem> ShareModesPopupMenu
        {
            get => _shareModesPopupMenu;
            // Raises change notification on every assignment, with the property name given as a
            // string.
            set
            {
                _shareModesPopupMenu = value;
                RaisePropertyChanged("ShareModesPopupMenu");
            }
        }

        /// <summary>
        /// Set only through OnShareVisibilityChanged; the equality check suppresses notifications
        /// when the value is unchanged.
        /// </summary>
        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            set
            {
                if (_isShareEnabled != value)
                {
                    _isShareEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ShareViewModel(TopToolbarEnabledModel topToolbarEnabledModel)
        {
            _topToolbarEnabledModel = topToolbarEnabledModel;
            Init();
        }

        public DelegateCommand ExportImageCommand
        {
            get
            {
                // WPF queries the can-execute method as needed; nothing in this class raises
                // CanExecuteChanged for these commands.
                return _exportImageCommand ?? (
                    _exportImageCommand = new DelegateCommand(_shareModesModel.ExportImage, _shareModesModel.GetExportImageCanExecute));
            }
        }

        public DelegateCommand ShareMailCommand
        {
            get
            {
                return _shareMailCommand ?? (
                    _shareMailCommand = new DelegateCommand(_shareModesModel.ShareMail, _shareModesModel.GetShareMailImageCanExecute));
            }
        }

        public DelegateCommand ShareSmugMugCommand
        {
            get
            {
                return _shareSmugMugCommand ?? (
                    _shareSmugMugCommand = new DelegateCommand(_shareModesModel.ShareSmugMug, _shareModesModel.GetShareSmugMugCanExecute));
            }
        }

        private void Init()
        {
            // Must come before InitShareModesPopupMenu, whose items read the command properties
            // and thereby bind delegates to this model instance.
            _shareModesModel = new ShareModesModel();
            _topToolbarEnabledModel.ShareVisibilityChanged += OnShareVisibilityChanged;
            InitShareModesPopupMenu();
        }
        private void InitShareModesPopupMenu()
        {
            ShareModesPopupMenu = new ObservableCollection<ICommonMenuItem>();
            // Passes the default NavigationToViewEnum value as item data, as the mail and SmugMug
            // entries also do.
            var exportMenuItem = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("Export to Image..."), ExportImageCommand);
            ShareModesPopupMenu.Add(exportMenuItem);
            var separator = new MenuSeparator();
            ShareModesPopupMenu.Add(separator);
            // The pack URI loads a PNG compiled as a resource into the Sydalin.DAM.TopToolbar
            // assembly.
            var mailImageIcon = new BitmapImage(new Uri("pack://application:,,,/Sydalin.DAM.TopToolbar;component/Resources/mail_icon@2x.png"));
            var mailImage = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("Mail"), ShareMailCommand, mailImageIcon, 14, 15);
            ShareModesPopupMenu.Add(mailImage);
            var smugMugImageIcon = new BitmapImage(new Uri("pack://application:,,,/Sydalin.DAM.TopToolbar;component/Resources/smug_mug@2x.png"));
            var smugMug = new MenuSelectableItem(default(NavigationToViewEnum), TranslatorExtension.Translate("SmugMug"), ShareSmugMugCommand, smugMugImageIcon, 14, 14);
            ShareModesPopupMenu.Add(smugMug);
        }
        /// <summary>
        /// Forwarded straight to IsShareEnabled.
        /// </summary>
        private void OnShareVisibilityChanged(bool isEnabled)
        {
            IsShareEnabled = isEnabled;
        }
    }
}
