// Test-only stand-in for WPF (PresentationCore) under Mono: the base of ImageSource, nothing more.
namespace System.Windows.Media.Animation
{
    public abstract class Animatable : Freezable
    {
    }
}
