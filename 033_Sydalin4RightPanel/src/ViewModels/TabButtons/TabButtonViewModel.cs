/*
 * Defines the contract between the panel and its tab buttons, plus a generic base that forwards
 * everything to one tab view model. Type and tooltip are read live from the tab, and layer calls
 * pass straight through. Checking the button raises a change and then lets the subclass update the
 * tab.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Sydalin4.RightPanel.ViewModels.Tabs;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
    public interface IPanelButtonViewModel
    {
        string ToolTipText { get; }
    }

    public interface ITabButtonViewModel : IPanelButtonViewModel
    {
        FilterGroupType Type { get; }

        ITabViewModel GetTab();

        bool IsChecked { get; set; }

        void SetHighlight();

        void SetCurrentLayer(ILayer layer);

        void UpdateLayerInfo(ILayer layer);
    }

    public abstract class TabButtonViewModel<T> : ObservableItem, ITabButtonViewModel
        where T : class, ITabViewModel
    {
        private bool _isChecked;

        public FilterGroupType Type => TabViewModel.Type;

        public string ToolTipText => TabViewModel.TypeName;

        protected TabButtonViewModel(T tabViewModel)
        {
            TabViewModel = tabViewModel;
        }

        public ITabViewModel GetTab()
        {
            return TabViewModel;
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Because of this guard, setting the same value again neither raises
                // PropertyChanged nor calls SetTabIsChecked.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                    SetTabIsChecked(value);
                }
            }
        }

        protected T TabViewModel { get; }

        protected abstract void SetTabIsChecked(bool value);

        /// <summary>
        /// Does nothing by default; only a subclass whose tab reports highlighting overrides it.
        /// </summary>
        public virtual void SetHighlight() { }

        public virtual void SetCurrentLayer(ILayer layer) => TabViewModel.SetCurrentLayer(layer);

        public void UpdateLayerInfo(ILayer layer)
        {
            TabViewModel.UpdateLayerInfo(layer);
        }
    }
}
