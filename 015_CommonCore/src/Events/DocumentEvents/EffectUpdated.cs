using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// An effect parameter got a new value.
    /// </summary>
    public class EffectUpdated : PubSubEvent<EffectUpdatedParameters>
    {
    }
}
