// Test-only stand-in for WPF (PresentationCore) under Mono: a colour profile handle, named in
// signatures only.
namespace System.Windows.Media
{
    public class ColorContext
    {
    }
}
