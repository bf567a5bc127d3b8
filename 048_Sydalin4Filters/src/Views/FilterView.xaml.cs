namespace Sydalin4.Filters.Views
{
    #region Using directives

    using System.Windows.Controls;
    using Common.Infrastructure.Enums;
    using Sydalin.Filters.Interfaces;

    #endregion

    /// <summary>
    /// An Filter view.
    /// </summary>
    public partial class FilterView : UserControl, IFilterView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterView"/> class.
        /// </summary>
        public FilterView(FilterType filterType, object dataContext)
        {
            // FilterType and DataContext are set before the markup loads, so bindings resolve
            // against the given model from the start.
            this.FilterType = filterType;
            this.DataContext = dataContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns type of underlying filter
        /// </summary>
        public FilterType FilterType { get; }

        /// <summary>
        /// Returns binding model to view.
        /// </summary>
        public object Data => this.DataContext;
   }
}
