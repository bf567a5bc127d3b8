/*
 * Base class for buttons that enter or leave a specific paint view. Pressing the button navigates
 * to that view, makes sure the filter is in the document and calls the subclass's StartPaint.
 * Pressing it while the view is already active navigates to no view. Subscriptions on the UI
 * thread clear the check state when the current layer changes or when navigation goes to another
 * view.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Sydalin4.Filters.Models.Filters;
using Prism.Events;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	public abstract class PaintButtonViewModel : CheckButtonViewModel
	{
		private readonly NavigationToViewEnum _paintViewType;

		protected readonly IEventAggregator EventAggregator;
		protected readonly FilterModel FilterModel;

		protected PaintButtonViewModel(FilterModel filterModel, string buttonText, NavigationToViewEnum paintViewType)
			:base(buttonText)
		{
			FilterModel = filterModel;
			_paintViewType = paintViewType;
			// The initial check state matches whatever view is active when the button is built.
			IsChecked = GetStartPaintChecked();
			EventAggregator = EventContainer.EventInstance.EventAggregator;
			// Passing false for keepSubscriberReferenceAlive makes Prism hold this button weakly,
			// so the subscription does not keep a discarded button alive.
			EventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
		}

		private bool GetStartPaintChecked()
		{
			return NavigationManager.Instance.IsCurrentModule(_paintViewType);
		}

		protected override void CheckCommandExecute()
		{
			// The active module is read at the moment of the click, not from IsChecked, so the
			// toggle stays correct even if the check state is stale.
			if (GetStartPaintChecked())
			{
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.None);
			}
			else
			{
				NavigationManager.Instance.NavigateToModule(_paintViewType);
				// The filter is added before StartPaint, so the published DTO and layer refer to a
				// filter that exists in the document.
				FilterModel.AddToDocumentIfNeed();
				StartPaint();
			}
		}

		protected abstract void StartPaint();

		private void OnCurrentLayerChanged(ILayer layer)
		{
			IsChecked = false;
		}

		private void OnNavigationToModuleChanged( NavigationToViewEnum view)
		{
			// Navigation to this button's own view leaves the check state unchanged; any other
			// view unchecks it.
			if (view != _paintViewType)
			{
				IsChecked = false;
			}
		}
	}
}
