// Test-only stand-in for WPF (PresentationCore) under Mono: named in signatures only (always null).
using System.Windows.Threading;

namespace System.Windows.Media.Imaging
{
    public sealed class BitmapPalette : DispatcherObject
    {
    }
}
