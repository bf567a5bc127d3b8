/*
 * Alternative layout of the presets list that resolves PresetsListViewModel from the Unity
 * container as its DataContext right after InitializeComponent. It adds two dependency properties,
 * MaxGroupPresetHeight and IsCreateNewPresetButtonVisible, which can be set by binding or style
 * and are not read anywhere in this class.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.ApplicationEnvironment;
using Common.PresetsList.ViewModels;
using Unity;

#endregion


namespace Common.PresetsList.Views.Sydalin
{
    public partial class SydalinPresetsListView
    {
        #region Fields

        /// <summary>
        /// Registered against this class, separate from the property of the same name on
        /// PresetsListView; defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
            DependencyProperty.Register(
                                        "MaxGroupPresetHeight",
                                        typeof (double),
                                        typeof (SydalinPresetsListView),
                                        new PropertyMetadata(0.0));

        /// <summary>
        /// Defaults to false, so the value stays false unless a binding or setter gives true.
        /// </summary>
        public static readonly DependencyProperty IsCreateNewPresetButtonVisibleProperty =
            DependencyProperty.Register(
                                        "IsCreateNewPresetButtonVisible",
                                        typeof(bool),
                                        typeof(SydalinPresetsListView),
                                        new PropertyMetadata(false));

        #endregion


        #region Constructors

        public SydalinPresetsListView()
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

        public bool IsCreateNewPresetButtonVisible
        {
            get
            {
                return (bool) GetValue(IsCreateNewPresetButtonVisibleProperty);
            }
            set
            {
                SetValue(IsCreateNewPresetButtonVisibleProperty, value);
            }
        }

        #endregion


        #region Methods
        
        private void LoadDataContext()
        {
            // Resolved from the same container and as the same type as in PresetsListView, so both
            // list layouts bind to the same kind of view model.
            PresetsListViewModel presetsViewModel = IOContainer.Instance.Resolve<PresetsListViewModel>();
            DataContext = presetsViewModel;
        }

        #endregion
    }
}
