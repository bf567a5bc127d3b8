/*
 * Shows the history-steps view as a right-panel tab with type History, a translated label and a
 * selection flag set by its button. The layer methods are empty, so a layer change leaves the tab
 * untouched, and VisibilityChanged is never raised.
 */
#region Using Directives

using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.UserControls.Controls.History.ViewModel;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{

	public class HistoryStepsTabViewModel : HistoryStepsViewModel, ITabViewModel
	{
		#region Constructors

		public HistoryStepsTabViewModel() : base(null)
		{
		}

		#endregion

		#region ITabViewModel implementation

		public FilterGroupType Type => FilterGroupType.History;

		public string TypeName => "History".Translate();

		public bool IsSelected { get; set; }

		public void SetCurrentLayer(ILayer currentLayer)
		{
		}

		public void UpdateLayerInfo(ILayer currentLayer)
		{
		}

		public event Action<bool> VisibilityChanged;

		#endregion
	}
}
