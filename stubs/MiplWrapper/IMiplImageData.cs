// Stand-in for the native image engine's decoded image data.
using System.Drawing;

namespace MiplWrapper
{
    public interface IMiplImageData
    {
        Size GetSize();
    }
}
