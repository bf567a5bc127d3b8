// Stand-in for mshtml's HTMLDocument, the Internet Explorer document behind the WPF WebBrowser: its
// address as the code reads it.
namespace mshtml
{
    public interface HTMLDocument
    {
        string url { get; }
    }
}
