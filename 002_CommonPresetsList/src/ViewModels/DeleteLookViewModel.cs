/*
 * Backs a confirmation dialog for deleting one look: it builds the title and the question text at
 * construction and exposes two commands that receive the dialog window as their parameter. Delete
 * sets DialogResult to true before closing, so the caller's ShowDialog returns true; Close only
 * closes the window, which leaves the result false.
 */
#region using

using System.Windows;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Commands;

#endregion


namespace Common.PresetsList.ViewModels
{
    public class DeleteLookViewModel
    {
        #region Fields

        private DelegateCommand<Window> _deleteCommand;
        private DelegateCommand<Window> _closeCommand;

        #endregion


        #region Properties

        public DelegateCommand<Window> DeleteCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always get the same command
                // instance.
                return _deleteCommand ?? (_deleteCommand = new DelegateCommand<Window>(DeleteCommandExecute));
            }
        }

        public DelegateCommand<Window> CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute));
            }
        }

		public string RemoveLookPros { get; set; }
		public string WindowTitle { get; set; }

        #endregion


        #region Constructors

        public DeleteLookViewModel(PresetItemViewModel look)
        {
            WindowTitle = ApplicationHelper.Instance.IsAurora ?
					TranslatorExtension.Translate("Delete Aurora HDR Look") :
					TranslatorExtension.Translate("Delete Sydalin Look");

            // With a null look the title is still set but RemoveLookPros stays null, so the dialog
            // shows no question.
            if (look != null)
            {
                var translationMessage = ApplicationHelper.Instance.IsAurora ?
					TranslatorExtension.Translate("Remove Aurora HDR Look {0}?") :
					TranslatorExtension.Translate("Remove Sydalin Look {0}?");
                RemoveLookPros = string.Format(translationMessage, look.Name);
            }
        }

        #endregion


        #region Methods

        private void DeleteCommandExecute(Window dialogWindow)
        {
            dialogWindow.DialogResult = true;
            dialogWindow.Close();
        }

        private void CloseCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
        }
        #endregion
    }
}
