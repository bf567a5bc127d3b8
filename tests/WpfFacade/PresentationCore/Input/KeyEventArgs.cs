// Test-only stand-in for WPF (PresentationCore) under Mono: the key event that the shortcuts'
// key commands take; the tests raise no key.
namespace System.Windows.Input
{
    public class KeyEventArgs : KeyboardEventArgs
    {
        public Key Key { get; }

        public Key SystemKey { get; }

        public bool IsRepeat { get; }
    }
}
