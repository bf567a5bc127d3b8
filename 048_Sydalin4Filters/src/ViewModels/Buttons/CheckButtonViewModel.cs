/*
 * Abstract toggle button base class with fixed text, a lazily created command that runs the
 * subclass's CheckCommandExecute, and a nullable checked state that notifies only when it changes.
 */
using Common.MVVM;
using Prism.Commands;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	public abstract class CheckButtonViewModel : ObservableItem
	{
		private DelegateCommand _startPaintingCommand;
		/// <summary>
		/// Nullable state, so the button can be unchecked, checked or indeterminate.
		/// </summary>
		private bool? _isChecked;

		public string ButtonText { get; }

		protected CheckButtonViewModel(string buttonText)
		{
			ButtonText = buttonText;
		}

		/// <summary>
		/// The command is created on first access and reused afterwards.
		/// </summary>
		public DelegateCommand CheckCommand => _startPaintingCommand ?? (_startPaintingCommand = new DelegateCommand(CheckCommandExecute));

		protected abstract void CheckCommandExecute();

		public bool? IsChecked
		{
			get { return _isChecked; }
			set
			{
				// Notification is skipped for equal values, which prevents redundant UI updates.
				if (_isChecked != value)
				{
					_isChecked = value;
					RaisePropertyChanged();
				}
			}
		}

	}
}
