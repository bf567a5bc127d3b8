// Test-only stand-in for WPF (PresentationCore) under Mono: a transform group's children.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public sealed class TransformCollection : List<Transform>
    {
    }
}
