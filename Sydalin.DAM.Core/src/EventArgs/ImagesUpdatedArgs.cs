using System.Collections.Generic;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.EventArgs
{
    public class ImagesUpdatedArgs
    {
        public ImagesUpdatedArgs(IReadOnlyList<IDAMImageModel> childImages)
        {
            ChildImages = childImages;
        }

        /// <summary>
        /// The images of the current node, in the catalog's order.
        /// </summary>
        public IReadOnlyList<IDAMImageModel> ChildImages { get; }
    }
}
