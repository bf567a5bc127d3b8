/*
 * Backs both About windows. Its properties forward to a model created for each view model. Its
 * commands open the website, open the acknowledgments PDF, or run the close action that the window
 * passes in. Each command is created on first access and then reused.
 */
using System;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Sydalin.About.Models;
using Prism.Commands;

namespace Sydalin.About.ViewModels
{
	internal class AboutWindowViewModel : ObservableItem
	{
		#region methods

		public AboutWindowViewModel(Action closeAction)
		{
			_closeAction = closeAction;
			_model = new AboutWindowModel();
		}

		void OpenEvderiaCom()
		{
			// This calls the URL manager directly, so the model's catch-and-message handling does
			// not apply here.
			UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlEvderiaCom());
		}

		void OpenAcknowledgments()
		{
			// A relative path resolves against the process working directory.
			_model.OpenFile(@"Data\Resources\Acknowledgments.pdf");
		}

		void CloseWindow()
		{
			_closeAction?.Invoke();
		}

		#endregion

		#region fields

		AboutWindowModel _model;
		Action _closeAction;

		DelegateCommand _openEvderiaComCommand;
		DelegateCommand _closeWindowCommand;
		DelegateCommand _openAcknowledgmentsCommand;

		#endregion

		#region properties

		public string ProductVersion { get => _model.ProductVersion; }
		public string ActivationCode { get => _model.ActivationCode; }
		/// <summary>
		/// The embedded resource is read again on every get.
		/// </summary>
		public string DevelopersList { get => _model.GetDevelopersList(); }

		#endregion

		#region commands

		public DelegateCommand OpenEvderiaComCommand =>
			_openEvderiaComCommand ?? (_openEvderiaComCommand = new DelegateCommand(OpenEvderiaCom));
		public DelegateCommand CloseWindowCommand =>
			_closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand(CloseWindow));
		public DelegateCommand OpenAcknowledgmentsCommand =>
			_openAcknowledgmentsCommand ?? (_openAcknowledgmentsCommand = new DelegateCommand(OpenAcknowledgments));

		#endregion
	}
}
