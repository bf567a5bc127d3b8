// Test-only stand-in for WPF (PresentationCore) under Mono: the type that a slider's background is
// declared as, nothing more.
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
    public abstract class Brush : Animatable
    {
    }
}
