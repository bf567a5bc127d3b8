using System.Windows;

namespace Sydalin4.Splash
{
    /// <summary>
    /// The window shown while the program starts, with its version; App closes it once the main
    /// window has loaded.
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
            DataContext = new SplashScreenWindowViewModel();
        }
    }
}
