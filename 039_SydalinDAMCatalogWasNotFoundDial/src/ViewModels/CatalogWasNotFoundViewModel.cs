/*
 * Backs the modal dialog shown when a catalog can't be found. It builds a localized caption from
 * the app name and a message from the old path, and offers three commands that each take the
 * window as parameter. Choosing a .sydalin file or creating a new catalog path stores it in
 * CatalogFilePath and closes the window. Quitting closes it without setting the path. The caller
 * reads CatalogFilePath once the modal dialog returns, so the path must be set before the window
 * closes.
 */
using Common.Files.Helpers;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin.DAM.Core.Managers;
using Microsoft.Win32;
using Prism.Commands;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Sydalin.DAM.CatalogWasNotFoundDialog.ViewModels
{
    internal class CatalogWasNotFoundViewModel : ObservableItem
    {
        /// <summary>
        /// Stays null unless a create or choose command succeeds; a null or empty value is how the
        /// caller learns that the user quit.
        /// </summary>
        private string _catalogFilePath;
        public string CatalogFilePath
        {
            get => _catalogFilePath;
            set
            {
                _catalogFilePath = value;
                RaisePropertyChanged(nameof(CatalogFilePath));
            }
        }

        private string _caption;
        public string Caption
        {
            get => _caption;
            private set
            {
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            private set
            {
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Each format string is translated once per instance before its value is inserted, so the
        /// translated text must keep the {0} placeholder.
        /// </summary>
        private readonly string _captionStringFormat = "{0} catalog was not found".Translate();
        private readonly string _messageStringFormat = "The catalog at location ({0}) could not be found. Would you like to locate an existing catalog or use the default one?".Translate();

        /// <summary>
        /// Each command is built on first access and then cached, so every read returns the same
        /// instance.
        /// </summary>
        private DelegateCommand<Window> _chooseDifferentCatalogCommand;
        /// <summary>
        /// Tries to locate an existing catalog.
        /// </summary>
        public DelegateCommand<Window> ChooseDifferentCatalogCommand => _chooseDifferentCatalogCommand ??
                  (_chooseDifferentCatalogCommand = new DelegateCommand<Window>(ChooseDifferentCatalogCommandExecute));

        private DelegateCommand<Window> _createNewCatalogCommand;
        /// <summary>
        /// Opens a dialog to create a new catalog.
        /// </summary>
        public DelegateCommand<Window> CreateNewCatalogCommand => _createNewCatalogCommand ??
                  (_createNewCatalogCommand = new DelegateCommand<Window>(CreateNewCatalogCommandExecute));

        private DelegateCommand<Window> _quitCommand;
        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public DelegateCommand<Window> QuitCommand => _quitCommand ??
                  (_quitCommand = new DelegateCommand<Window>(QuitCommandExecute));


        public CatalogWasNotFoundViewModel(string oldCatalogPath)
        {
            Init(oldCatalogPath);
        }

        private void Init(string oldCatalogPath)
        {
            SetStrings(oldCatalogPath);
        }

        private void SetStrings(string oldCatalogPath)
        {
            Caption = string.Format(_captionStringFormat, ApplicationHelper.Instance.AppInfo.AppName);
            Message = string.Format(_messageStringFormat, oldCatalogPath);
        }

        private void QuitCommandExecute(Window window)
        {
            CloseWindow(window);
        }

        private void CreateNewCatalogCommandExecute(Window window)
        {
            // A null or empty result means no path was produced, so the window stays open and the
            // user can pick another option.
            var filePath = CatalogOperationsManager.CreateCatalogPathUsingFolderDialog("", "");
            if (!string.IsNullOrEmpty(filePath))
            {
                CatalogFilePath = filePath;
                window?.Close();
            }
        }

        private void ChooseDifferentCatalogCommandExecute(Window window)
        {
            var openFileDialog = FileDialogHelper.CreateLoadDialog("Sydalin catalog files (.sydalin) |*.sydalin");
            // Any result other than OK leaves CatalogFilePath unchanged and the dialog open.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                CatalogFilePath = openFileDialog.FileName;
                window?.Close();
            }
        }

        /// <summary>
        /// The window comes from the command parameter; if it is null, nothing is closed.
        /// </summary>
        private void CloseWindow(Window window)
        {
            window?.Close();
        }
    }
}
