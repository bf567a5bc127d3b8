// Test-only stand-in for WPF (PresentationCore) under Mono: a group that holds its children.
namespace System.Windows.Media
{
    public sealed class TransformGroup : Transform
    {
        public TransformCollection Children { get; } = new TransformCollection();

        protected override Freezable CreateInstanceCore() => new TransformGroup();
    }
}
