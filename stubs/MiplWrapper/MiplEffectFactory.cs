// Stand-in for the native image engine's effect catalogue. The effects live in the native engine,
// which the stand-in does not have, so it knows no effect.
using System.Collections.Generic;

namespace MiplWrapper
{
    public class MiplEffectFactory
    {
        /// <summary>
        /// Null, the answer for an unknown effect: callers skip such effects.
        /// </summary>
        public List<IMiplParameter> GetEffectParameters(string effectIdentifier)
        {
            return null;
        }
    }
}
