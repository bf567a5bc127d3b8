using System.Collections.Generic;
using Common.Core.Interfaces;

namespace Common.Core.Helpers
{
    /// <summary>
    /// Compares layers by ID only; a null on either side is never equal, even null to null, and
    /// hashing a null layer throws.
    /// </summary>
    public class LayerByIDComparer : IEqualityComparer<ILayer>
    {
        public bool Equals(ILayer x, ILayer y)
        {
            return x != null && y != null && x.ID.Equals(y.ID);
        }

        public int GetHashCode(ILayer obj)
        {
            return obj.ID.GetHashCode();
        }
    }
}
