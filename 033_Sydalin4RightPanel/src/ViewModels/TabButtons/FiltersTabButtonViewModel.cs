/*
 * Tab button for filter tabs that mirrors the tab's highlight. The tab's HighlightChanged event
 * calls SetHighlight, which copies IsHighlighted and raises a change only when it differs, and
 * checking the button sets the tab's IsSelected.
 */
using Sydalin4.RightPanel.ViewModels.Tabs;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
    public class FiltersTabButtonViewModel : TabButtonViewModel<FiltersTabViewModel>
    {
        private bool _isHighlighted;

        public bool IsHighlighted
        {
            get => _isHighlighted;
            protected set
            {
                if (value != _isHighlighted)
                {
                    _isHighlighted = value;
                    RaisePropertyChanged(nameof(IsHighlighted));
                }
            }
        }

        public FiltersTabButtonViewModel(FiltersTabViewModel tabViewModel)
            : base(tabViewModel)
        {
            tabViewModel.HighlightChanged += SetHighlight;
        }

        protected override void SetTabIsChecked(bool value)
        {
            TabViewModel.IsSelected = value;
        }

        public override void SetHighlight()
        {
            IsHighlighted = TabViewModel.IsHighlighted;
        }
    }
}
