// Stand-in for PListNet's PListFormat: the form a property list is written in.
namespace PListNet
{
    public enum PListFormat
    {
        Xml
    }
}
