using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Gives the engine's parameters of an effect.
    /// </summary>
    public interface IEffectParameterFactory
    {
        List<IMiplParameter> GetEffectParameters(string identifierEffect);
    }
}
