#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Histogram.ViewModels;
using Common.Infrastructure.Events;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Settings;
using Sydalin.Filters.ViewModels;
using Sydalin.RightPanel.Models;
using Sydalin4.RightPanel.Factories;
using Sydalin4.RightPanel.ViewModels.Tabs;
using Sydalin4.RightPanel.ViewModels.TabButtons;
using Prism.Commands;
using Prism.Events;

#endregion

namespace Sydalin4.RightPanel.ViewModels
{
	/// <summary>
	/// View model of the right panel: owns the tab buttons, the tab shown, the histogram toggle and
	/// the menu button, and keeps every tab on the current layer of the open document.
	/// </summary>
	public class RightPanelViewModel : ObservableItem
	{
		#region Private Properties

		private ITabViewModel _currentViewModel;
		private readonly RightPanelModel _rightPanelModel;
		private readonly IRenderManager _renderManager;
        private readonly IFiltersTabsFactory _filterTabsFactory;
        private readonly IDAMSettings _settings;
		private readonly DAMContainer _container;
		private readonly IEventAggregator _eventAggregator;
		private HistogramViewModel _histogramViewModel;
		private bool _histogramIsVisible;
		private ICommand _changeTabCommand;
		private ILayer _currentLayer;

		#endregion

		#region Public Properties

		public ITabViewModel CurrentViewModel
		{
			get => _currentViewModel;
			set
			{
				_currentViewModel = value;
                RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Created on first read, so the histogram is built only when something binds to it.
		/// </summary>
		public HistogramViewModel HistogramViewModel => _histogramViewModel ?? (_histogramViewModel = new HistogramViewModel(_renderManager));

		public bool HistogramIsVisible
		{
			get => _histogramIsVisible;
			set
			{
				// Equal values are ignored, so the model is only told of real changes and no
				// redundant notification is raised.
				if(_histogramIsVisible != value)
				{
					_histogramIsVisible = value;
					_rightPanelModel.HistogramVisibilityChanged(value);
					RaisePropertyChanged();
				}
			}
		}

		/// <summary>
		/// Created once on first read, so bindings share a single command instance.
		/// </summary>
		public ICommand ChangeTabCommand => _changeTabCommand ?? (_changeTabCommand = new DelegateCommand<ITabButtonViewModel>(ChangeTabCommandExecute));

		public ObservableCollection<ITabButtonViewModel> TabButtons { get; private set; }
		public MenuButtonViewModel MenuButton { get; }
		
		/// <summary>
		/// These lookups return null until Init has filled TabButtons, and also when the factory
		/// made no button of that type.
		/// </summary>
		public ITabButtonViewModel ToolsButton => GetButton(FilterGroupType.Canvas);
		public ITabButtonViewModel EssentialsButton => GetButton(FilterGroupType.Essentials);
		public ITabButtonViewModel CreativeButton => GetButton(FilterGroupType.Creative);
		public ITabButtonViewModel HistoryButton => GetButton(FilterGroupType.History);
		public ITabButtonViewModel LayersButton => GetButton(FilterGroupType.Layers);
		public ITabButtonViewModel DeprecatedButton => GetButton(FilterGroupType.Deprecated);
		public ITabButtonViewModel OverlaysButton => GetButton(FilterGroupType.Overlays);
		public ITabButtonViewModel PortraitButton => GetButton(FilterGroupType.Portrait);
		public ITabButtonViewModel ProButton => GetButton(FilterGroupType.Pro);

		#endregion

		public RightPanelViewModel(IRenderManager renderManager, IFiltersTabsFactory filterTabsFactory, IDAMSettings settings, DAMContainer container)
		{
			_renderManager = renderManager;
            _filterTabsFactory = filterTabsFactory;
            _settings = settings;
			_container = container;
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			var panelMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
			_rightPanelModel = new RightPanelModel();
			// The mediator's histogram visibility command is routed here, so it toggles the same
			// property the panel binds to.
			panelMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ActionExecute = ChangeHistogramVisibility;
			panelMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.ActionExecute = ChangeLayersVisibility;
			// Handlers run on the UI thread because they change bound properties; false means a
			// strong reference, so the events keep this instance alive.
			_eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentChanged, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<LayerNameChanged>().Subscribe(OnLayerNameChanged, ThreadOption.UIThread, false);
			// The Filters menu's commands act on the filters the panel shows.
			_eventAggregator.GetEvent<FiltersCommandEvents.CollapseAll>().Subscribe(CollapseAll, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<FiltersCommandEvents.ExpandAll>().Subscribe(ExpandAll, ThreadOption.UIThread, false);
			_eventAggregator.GetEvent<FiltersCommandEvents.ResetAll>().Subscribe(ResetAll, ThreadOption.UIThread, false);
			MenuButton = new MenuButtonViewModel(settings);
		}

		/// <summary>
		/// Must run before any event handler that touches TabButtons, since the collection is null
		/// until here.
		/// </summary>
		public void Init()
		{
            TabButtons = new ObservableCollection<ITabButtonViewModel>(_filterTabsFactory.CrateTabButtons());

			// Assumes the factory made a Deprecated button; without it this line throws.
			DeprecatedButton.GetTab().VisibilityChanged += OnVisibilityChanged;
			HistogramIsVisible = _settings.IsHistogramVisible;
            // A document event may already have chosen a tab, and that choice is kept.
            if (CurrentViewModel == null)
            {
                SetCurrentViewModelFromSettings();
            }
        }

		private void ChangeHistogramVisibility()
		{
			HistogramIsVisible = !HistogramIsVisible;
		}

		/// <summary>
		/// Shows the Layers tab, or the default tab when the Layers tab is shown.
		/// </summary>
		private void ChangeLayersVisibility()
		{
			var button = CurrentViewModel?.Type == FilterGroupType.Layers ? GetButton(GetTabFromSettings()) : LayersButton;
			button.IsChecked = true;
			ChangeTabCommandExecute(button);
			_eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Publish(CurrentViewModel.Type == FilterGroupType.Layers);
		}

		private void CollapseAll()
		{
			SetFiltersWrapped(true);
		}

		private void ExpandAll()
		{
			SetFiltersWrapped(false);
		}

		private void SetFiltersWrapped(bool isWrapped)
		{
			var filters = TabButtons.Select(x => x.GetTab()).OfType<FiltersTabViewModel>().SelectMany(x => x.Filters).Select(x => x.Data);
			foreach (var filter in filters.OfType<BaseFilterViewModel>())
			{
				filter.IsFilterWrapped = isWrapped;
			}
		}

		/// <summary>
		/// All filters of the current layer back to their defaults, in one history step.
		/// </summary>
		private void ResetAll()
		{
			var document = _container.CurrentImageDocument;
			if (document?.CurrentLayer != null)
			{
				document.FiltersService.ResetAllFilters(document, document.CurrentLayer.Name);
			}
		}

		private void OnDocumentChanged(IImageDocument document)
		{
			if(CurrentViewModel == null)
			{
				SetCurrentViewModelFromSettings();
			}
			// Passes null when no document is given; OnCurrentLayerChanged then only acts if the
			// container already holds a document.
			OnCurrentLayerChanged(document?.CurrentLayer);
		}

		private void OnCurrentLayerChanged(ILayer layer)
		{
			// Repeating the same layer is ignored, so tabs are not rebuilt and brush mode is not
			// left without need.
			if(_container.CurrentImageDocument != null && _currentLayer != layer)
			{
				_currentLayer = layer;
				NavigationManager.Instance.ExitBrushMode();
				UpdateTabs(layer);
			}
		}

		private void OnLayerNameChanged(LayerNameChangedParameters parameters)
		{
			// Only a rename of the layer shown matters; other layers' renames are ignored.
			if(_currentLayer?.ID == parameters.LayerId)
			{
				foreach(var tabButtonViewModel in TabButtons)
				{
					tabButtonViewModel.UpdateLayerInfo(_currentLayer);
				}
			}
		}

		private void UpdateTabs(ILayer layer)
		{
			foreach(var tabButtonViewModel in TabButtons)
			{
				tabButtonViewModel.SetHighlight();
				tabButtonViewModel.SetCurrentLayer(layer);
			}
		}

		private void SetCurrentViewModelFromSettings()
		{
			var buttonType = GetTabFromSettings();
			// If no button has the stored type, nothing is checked and CurrentViewModel stays as
			// it was.
			var currentButton = TabButtons.FirstOrDefault(x => x.Type.Equals(buttonType));
			if(currentButton != null)
			{
				currentButton.IsChecked = true;
				CurrentViewModel = currentButton.GetTab();
			}
		}

		private void ChangeTabCommandExecute(ITabButtonViewModel button)
		{
			CurrentViewModel = button.GetTab();
			NavigationManager.Instance.ExitBrushMode();
		}

		private static FilterGroupType GetTabFromSettings()
		{
			// Always Essentials; no setting is read yet.
			return FilterGroupType.Essentials;
		}

		private ITabButtonViewModel GetButton(FilterGroupType filterGroupType)
		{
			return TabButtons.FirstOrDefault(x => x.Type == filterGroupType);
		}

		private void OnVisibilityChanged(bool isVisible)
		{
			// When the Deprecated tab is hidden while shown, the panel falls back to the default
			// tab so it never shows a hidden tab.
			if(!isVisible && CurrentViewModel.Type == FilterGroupType.Deprecated)
			{
				SetCurrentViewModelFromSettings();
			}
		}
	}
}
