// Test-only stand-in for WPF (PresentationFramework) under Mono: there is no screen, so a message
// box is written to the console and closed unanswered.
namespace System.Windows
{
    public sealed class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            Console.WriteLine($"[{caption}] {messageBoxText}");
            return MessageBoxResult.None;
        }
    }
}
