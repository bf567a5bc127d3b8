// Stand-in for the native image engine's camera profiles (DCP): a name table, no profile data.
using System.Collections.Generic;

namespace MiplWrapper
{
    public class MiplCameraProfiles
    {
        public string GetCanonizedDcpName(string name)
        {
            return name?.Trim();
        }

        public IList<string> GetDcpSynonymsForName(string name)
        {
            return new List<string> { GetCanonizedDcpName(name) };
        }

        public bool GetExtractedDcpProfileFromDng(string dngPath, string dcpPath)
        {
            return false;
        }
    }
}
