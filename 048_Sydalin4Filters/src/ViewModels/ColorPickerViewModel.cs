/*
 * Links the picker toggle and the preset list of one develop filter to the app's navigation.
 * Presets are held as translated display names mapped back to model keys, so the view works with
 * display names while the model receives its own keys. Layout, layer and navigation events from
 * the shared event aggregator keep the toggle in step with the active module. The model's
 * preset-name event keeps the shown selection current.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin4.Filters.Models.Filters;
using Prism.Commands;
using Prism.Events;

namespace Sydalin4.Filters.ViewModels
{
	public class ColorPickerViewModel : ObservableItem
	{
		#region Fields

		/// <summary>
		/// Set only while CurrentPresetIndex is being raised after the model changed its preset;
		/// ApplyPresetCommandCanExecute returns false meanwhile, so the command can't execute
		/// during that refresh.
		/// </summary>
		private bool _isAutoChange;
		private readonly DevelopFilterModel _filterModel;
		private readonly IDispatcher _dispatcher;
		private bool? _isShowPickerChecked;
		private Dictionary<string, string> _presets;
		private DelegateCommand _showPickerCommand;
		private DelegateCommand<string> _applyPresetCommand;
		private readonly IEventAggregator _eventAggregator;
		private string _separatorName => "separator";

		#endregion // Fields

		#region Properties

		public DelegateCommand ShowPickerCommand =>
			_showPickerCommand ?? (_showPickerCommand = new DelegateCommand(ShowPickerCommandExecute));

		public DelegateCommand<string> ApplyPresetCommand =>
			_applyPresetCommand ?? (_applyPresetCommand =
				new DelegateCommand<string>(ApplyPresetCommandExecute, ApplyPresetCommandCanExecute));


		public List<string> PresetNames => _presets?.Keys.ToList();
		public string CurrentPresetName => _filterModel?.CurrentPresetName;
		/// <summary>
		/// -1 when the presets are not built yet or the current name is not among the display
		/// names.
		/// </summary>
		public int CurrentPresetIndex => PresetNames?.IndexOf(CurrentPresetName) ?? -1;

		public bool? IsShowPickerChecked
		{
			get => _isShowPickerChecked;
			set
			{
				_isShowPickerChecked = value;
				RaisePropertyChanged(nameof(IsShowPickerChecked));
			}
		}

		#endregion // Properties

		#region .ctor

		internal ColorPickerViewModel(DevelopFilterModel filterModel, IDispatcher dispatcher)
		{
			_filterModel = filterModel;
			_dispatcher = dispatcher;

			IsShowPickerChecked = GetIsPickerMode();

			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			_eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged);
			_eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged);
			_eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);

			_filterModel.CurrentPresetNameChanged += () =>
			{
				RaisePropertyChanged(nameof(CurrentPresetName));

				_isAutoChange = true;
				RaisePropertyChanged(nameof(CurrentPresetIndex));
				_isAutoChange = false;
			};

			InitPresets();
		}

		#endregion // .ctor

		#region Methods

		private void InitPresets()
		{
			// Rebuilt from scratch each time; the entry named separator keeps its raw name and all
			// others are translated. Two keys with the same translation make Add throw.
			_presets = new Dictionary<string, string>();
			foreach(var preset in _filterModel.Presets)
			{
				var presetName = GetTranslatedPresetName(preset.Key);
				_presets.Add(presetName, preset.Key);
			}

			RaisePropertyChanged(nameof(PresetNames));
			RaisePropertyChanged(nameof(CurrentPresetName));
		}

		protected string GetTranslatedPresetName(string presetName)
		{
			return presetName == _separatorName
				? _separatorName
				: presetName.Translate();
		}

		private void ShowPickerCommandExecute()
		{
			ToggleShowPicker();
		}

		private void ApplyPresetCommandExecute(string presetUiName)
		{
			_filterModel.AddToDocumentIfNeed();
			// Looks up the model key by display name, and a name not in the map throws
			// KeyNotFoundException. The filter is added to the document before the preset is
			// applied.
			_filterModel.ApplyPreset(_presets[presetUiName], presetUiName);
		}

		private bool ApplyPresetCommandCanExecute(string presetUiName) =>
			presetUiName != null && !_isAutoChange;

		private void OnCurrentLayoutChanged(ILayout layout)
		{
			// A new layout unchecks the picker toggle and reloads the model's presets before the
			// display map is rebuilt.
			_dispatcher.Invoke(() => IsShowPickerChecked = false);
			_filterModel.UpdatePresets();
			InitPresets();
		}

		private void OnCurrentLayerChanged(ILayout layout)
		{
			// While the picker is active, a layer change runs the toggle, which navigates back to
			// the Move module.
			if (GetIsPickerMode())
			{
				ToggleShowPicker();
			}
		}

		private void ToggleShowPicker()
		{
			if (GetIsPickerMode())
			{
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
			}
			else
			{
				_filterModel.AddToDocumentIfNeed();
				// The filter is placed in the document before its DTO is published, and both
				// happen before navigating to the Picker module.
				_dispatcher.Invoke(() => { _eventAggregator.GetEvent<PickerFilterChanged>().Publish(_filterModel.GetDTO()); });
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Picker);
			}
		}

		private void OnNavigationToModuleChanged(NavigationToViewEnum view)
		{
			if(view != NavigationToViewEnum.Picker)
				_dispatcher.Invoke(() => IsShowPickerChecked = false);
		}

		private bool GetIsPickerMode() => NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Picker);

		#endregion // Methods
	}
}
