using System.Collections.ObjectModel;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    /// <summary>
    /// Groups adjustment layers under a name. Only IsVisible raises change notifications, and it
    /// starts true. Name and AdjustmentLayers are plain properties that stay null until assigned.
    /// </summary>
    public class Category : ObservableItem
    {
        #region Data

        private bool _isVisible = true;

        #endregion

        #region Properties

        public string Name { get; set; }

        public ObservableCollection<AdjustmentLayer> AdjustmentLayers { get; set; }
        
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        #endregion
    }
}
