// Test-only stand-in for WPF (PresentationCore) under Mono: the base of the transforms that the
// core's flip-and-rotate helper builds for a mask thumbnail, nothing more.
namespace System.Windows.Media
{
    public abstract class Transform : Animation.Animatable
    {
    }
}
