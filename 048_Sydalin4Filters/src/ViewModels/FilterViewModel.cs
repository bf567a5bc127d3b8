/*
 * Exposes one filter model to the view: its basic and advanced items, visibility flags read from
 * the model, and the wrapped state. Both item lists are filled once at construction. The model's
 * FilterApplicableChanged event drives the applicability flag and the enabled state of the
 * use-filter command.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Extensions;
using Sydalin.Filters.ViewModels;
using Sydalin4.Filters.Models.Filters;

namespace Sydalin4.Filters.ViewModels
{
	public class FilterViewModel : BaseFilterViewModel
	{
		#region Fields

		private bool _isFilterWrapped;
		private bool _isEditMaskButtonVisible;
		private bool _isAdvanced;

		protected readonly FilterModel _filterModel;

		#endregion	// Fields

		#region Properties

		public bool IsEditMaskButtonVisible
		{
			get => _isEditMaskButtonVisible;
			protected set
			{
				_isEditMaskButtonVisible = value;
				RaisePropertyChanged(nameof(IsEditMaskButtonVisible));
			}
		}

		public ObservableCollection<ObservableItem> Items { get; }
		public ObservableCollection<ObservableItem> AdvancedItems { get; }
		/// <summary>
		/// Fixed at construction from the advanced item count; later changes to AdvancedItems don't
		/// update it.
		/// </summary>
		public bool IsAdvancedButtonVisible { get; }

		public string AdvancedButtonCaption => "Advanced Settings".Translate();
		public bool IsMaskingVisible => _filterModel.IsMaskingEnabled;
		public bool IsMenuVisible => _filterModel.IsMenuVisible;
		public bool IsLensIconVisible => _filterModel.FilterType == FilterType.LensCorrection;
		public bool IsAdvanced
		{
			get => _isAdvanced;
			// Raises no property change; the model is told only when the advanced panel opens, not
			// when it closes.
			set
			{
				_isAdvanced = value;
				if (_isAdvanced) _filterModel.AdvancedSettingsOpened();
			}
		}

		public override bool IsFilterWrapped
		{
			get => _isFilterWrapped;
			set
			{
				if (_isFilterWrapped != value)
				{
					_isFilterWrapped = value;
					RaisePropertyChanged(nameof(IsFilterWrapped));
				}
			}
		}

		#endregion	//	Properties

		public FilterViewModel(FilterModel filterModel)
		{
			_filterModel = filterModel;
			Items = new ObservableCollection<ObservableItem>();
			Items.AddRange(filterModel.GetFilterItems());

			AdvancedItems = new ObservableCollection<ObservableItem>();
			AdvancedItems.AddRange(filterModel.GetFilterItemsAdvanced());

			IsAdvancedButtonVisible = AdvancedItems.Count > 0;

			IsEditMaskButtonVisible = true;

			// Set through the field, so the initial wrapped state raises no change notification.
			_isFilterWrapped = true;
			_filterModel.FilterApplicableChanged += FilterApplicableChanged;

			RaisePropertyChanged(nameof(IsLensIconVisible));
		}

		public override Sydalin.Filters.Models.FilterModel GetModel()
		{
			return _filterModel;
		}

		/// <summary>
		/// True if either list has items.
		/// </summary>
		public bool HasItems() => AdvancedItems.HasItems() || Items.HasItems();

		private void FilterApplicableChanged(bool isFilterAccessible)
		{
			IsFilterApplicable = isFilterAccessible;
			// Refreshes the command so its can-execute check sees the new applicability.
			IsUseFilterCommand.RaiseCanExecuteChanged();
		}
	}
}
