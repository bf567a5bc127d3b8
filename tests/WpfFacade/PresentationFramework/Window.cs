// Test-only stand-in for WPF (PresentationFramework) under Mono: there is no screen, so a dialog
// or a window is handed to Showing, where a test plays the user; a dialog returns as closed.
using System.Windows.Media;

namespace System.Windows
{
    public class Window : FrameworkElement
    {
        public static Action<Window> Showing;

        public bool? DialogResult { get; set; }

        public string Title { get; set; }

        public Window Owner { get; set; }

        public ImageSource Icon { get; set; }

        public event EventHandler Closed;

        public bool? ShowDialog()
        {
            Showing?.Invoke(this);
            return DialogResult;
        }

        public void Show()
        {
            Showing?.Invoke(this);
        }

        public bool Activate()
        {
            return true;
        }

        public void Close()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
