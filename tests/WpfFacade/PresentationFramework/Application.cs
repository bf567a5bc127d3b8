// Test-only stand-in for WPF (PresentationFramework) under Mono: there is no running application
// and no markup to load, so a view's InitializeComponent only makes the named elements of the
// types this stand-in has, empty.
using System.Reflection;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public static Application Current => null;

        public Window MainWindow { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.Assembly == typeof(Application).Assembly && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
        }
    }
}
