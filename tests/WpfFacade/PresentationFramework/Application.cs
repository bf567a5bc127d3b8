// Test-only stand-in for WPF (PresentationFramework) under Mono: there is no markup to load, so
// a view's InitializeComponent leaves it empty.
namespace System.Windows
{
    public class Application
    {
        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }
    }
}
