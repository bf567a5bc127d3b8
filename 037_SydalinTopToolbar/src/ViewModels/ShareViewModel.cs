/*
 * Backs the share popup of the top toolbar: it builds a menu with an export item, a separator and
 * a mail item, and exposes commands that call into a ShareModesModel. Enablement of the share
 * button comes from the injected TopToolbarEnabledModel. Init gives that model a callback, which
 * pushes a bool into IsShareEnabled whenever share visibility changes. Init must create the share
 * model before building the menu, because reading a command property binds to the model's methods.
 */
using Sydalin.TopToolbar.Models;
using Prism.Commands;
using System.Collections.ObjectModel;
using Common.MVVM;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Enums;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;
using System;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;

namespace Sydalin.TopToolbar.ViewModels
{
    public class ShareViewModel : ObservableItem
    {
        #region Private Fields

        private ObservableCollection<ICommonMenuItem> _shareModesPopupMenu;

        private DelegateCommand _exportImageCommand;
        private DelegateCommand _shareMailCommand;
        private DelegateCommand _shareTwitterCommand;
        private DelegateCommand _shareFacebookCommand;

        private ShareModesModel _shareModesModel;

        /// <summary>
        /// Injected and never replaced; Init dereferences it, so passing null makes the constructor
        /// throw.
        /// </summary>
        private readonly TopToolbarEnabledModel _topToolbarEnabledModel;

        /// <summary>
        /// Stays false until the enabled model first invokes the visibility callback.
        /// </summary>
        private bool _isShareEnabled;

        #endregion Private Fields

        #region Public Properties

        public ObservableCollection<ICommonMenuItem> ShareModesPopupMenu
        {
            get { return _shareModesPopupMenu; }
            set
            {
                _shareModesPopupMenu = value;
                RaisePropertyChanged(nameof(ShareModesPopupMenu));
            }
        }

        public bool IsShareEnabled
        {
            get
            {
                return _isShareEnabled;
            }
            set
            {
                // Raising only on an actual change keeps repeated callbacks with the same value
                // from refreshing bindings.
                if (_isShareEnabled != value)
                {
                    _isShareEnabled = value;
                    RaisePropertyChanged(nameof(IsShareEnabled));
                }
            }
        }

        #endregion Public Properties

        #region Constructor

        public ShareViewModel(TopToolbarEnabledModel topToolbarEnabledModel)
        {
            _topToolbarEnabledModel = topToolbarEnabledModel;

            Init();
        }

        #endregion Constructor

        #region Commands

        public DelegateCommand ExportImageCommand
        {
            // Built without a can-execute delegate, so Prism treats the command as always
            // executable; created lazily and cached thereafter.
            get { return _exportImageCommand ?? (_exportImageCommand = new DelegateCommand(_shareModesModel.ExportImage)); }
        }

        public DelegateCommand ShareMailCommand
        {
            get { return _shareMailCommand ?? (_shareMailCommand = new DelegateCommand(_shareModesModel.ShareMail)); }
        }

        public DelegateCommand ShareTwitterCommand
        {
            get { return _shareTwitterCommand ?? (_shareTwitterCommand = new DelegateCommand(_shareModesModel.ShareTwitter)); }
        }

        public DelegateCommand ShareFacebookCommand
        {
            get { return _shareFacebookCommand ?? (_shareFacebookCommand = new DelegateCommand(_shareModesModel.ShareFacebook)); }
        }

        #endregion Commands

        #region Private Methods

        private void Init()
        {
            _shareModesModel = new ShareModesModel();
            // Plain assignment replaces any handler set earlier on the same model, so only the
            // latest ShareViewModel built from it gets updates.
            _topToolbarEnabledModel.ShareVisibilityChanged = OnShareVisibilityChanged;
            InitShareModesPopupMenu();
        }

        private void InitShareModesPopupMenu()
        {
            ShareModesPopupMenu = new ObservableCollection<ICommonMenuItem>();

            var exportToImageMenuItem = new MenuSelectableItem(NavigationToViewEnum.None, "Export to Image...".Translate(), ExportImageCommand);

            ShareModesPopupMenu.Add(exportToImageMenuItem);

            // Separates the export action from the sharing destinations below it.
            var shareSeparator = new MenuSeparator();

            ShareModesPopupMenu.Add(shareSeparator);

            var mailIcon = new BitmapImage(new Uri("pack://application:,,,/Sydalin.TopToolbar;component/Resources/mail_icon@2x.png", UriKind.Absolute));

            var mailMenuItem = new MenuSelectableItem(NavigationToViewEnum.None, "Mail".Translate(), ShareMailCommand, mailIcon, 14, 15);

            ShareModesPopupMenu.Add(mailMenuItem);
        }

        #endregion Private Methods

        #region Private Methods

        /// <summary>
        /// Invoked by the enabled model; routes through the setter so change notification fires.
        /// </summary>
        private void OnShareVisibilityChanged(bool isEnabled)
        {
            IsShareEnabled = isEnabled;
        }

        #endregion Private Methods
    }
}
