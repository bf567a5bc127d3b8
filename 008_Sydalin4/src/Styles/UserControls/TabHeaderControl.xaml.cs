/*
 * Exposes three bindable values for the tab header's XAML: the header text, a layer name and a
 * raw-layer flag. The strings default to an empty string instead of null, so anything bound to
 * them shows nothing until a value arrives, and IsRawLayer starts false. No change callbacks are
 * registered, so the code-behind does nothing beyond loading the XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

using Prism.Commands;

using Common.Infrastructure.Enums;
using Common.Infrastructure.MenuItems;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Abstract;
using Common.Localizer.Helpers;
using System.Media;

namespace Sydalin4.Styles.UserControls
{
    /// <summary>
    /// Interaction logic for TabHeaderControl.xaml
    /// </summary>
    public partial class TabHeaderControl : UserControl
    {
        /// <summary>
        /// The empty-string default means code reading TabHeader before it is bound gets "" instead
        /// of null.
        /// </summary>
        public static readonly DependencyProperty TabHeaderProperty = DependencyProperty.Register("TabHeader",
            typeof(string), typeof(TabHeaderControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty LayerNameProperty = DependencyProperty.Register("LayerName",
            typeof(string), typeof(TabHeaderControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsRawLayerProperty = DependencyProperty.Register("IsRawLayer",
            typeof(bool), typeof(TabHeaderControl), new PropertyMetadata(false));


        public string TabHeader
        {
            get => (string)GetValue(TabHeaderProperty);
            set => SetValue(TabHeaderProperty, value);
        }

        public string LayerName
        {
            get => (string)GetValue(LayerNameProperty);
            set => SetValue(LayerNameProperty, value);
        }

        public bool IsRawLayer
        {
            get => (bool)GetValue(IsRawLayerProperty);
            set => SetValue(IsRawLayerProperty, value);
        }
        /// <summary>
        /// Only loads the XAML; all behaviour comes from bindings to the three properties above.
        /// </summary>
        public TabHeaderControl()
        {
            InitializeComponent();
        }
    }
}
