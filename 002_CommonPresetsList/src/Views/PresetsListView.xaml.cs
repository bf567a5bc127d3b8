/*
 * List view that creates its own view model: after InitializeComponent it resolves
 * PresetsListViewModel from the application's Unity container and uses it as DataContext.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.ApplicationEnvironment;
using Common.PresetsList.ViewModels;
using Unity;

#endregion


namespace Common.PresetsList.Views
{
    public partial class PresetsListView
    {
        #region Fields

        /// <summary>
        /// MaxGroupPresetHeight defaults to 0.0 and is a dependency property so it can be set by
        /// binding or style; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
            DependencyProperty.Register(
                                        "MaxGroupPresetHeight",
                                        typeof (double),
                                        typeof (PresetsListView),
                                        new PropertyMetadata(0.0));

        #endregion


        #region Constructors

        public PresetsListView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        #endregion


        #region Properties

        public double MaxGroupPresetHeight
        {
            get
            {
                return (double) GetValue(MaxGroupPresetHeightProperty);
            }
            set
            {
                SetValue(MaxGroupPresetHeightProperty, value);
            }
        }

        #endregion


        #region Methods

        private void LoadDataContext()
        {
            // Whether the instance is shared or new for each view depends on how the type is
            // registered in the container.
            DataContext = IOContainer.Instance.Resolve<PresetsListViewModel>();
        }

        #endregion
    }
}
