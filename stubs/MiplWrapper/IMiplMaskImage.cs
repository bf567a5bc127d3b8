// Stand-in for the native image engine's layer mask.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IMiplMaskImage
    {
        List<byte> CompressMaskData();
    }
}
