using Common.Core.DataModels.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Placing the sun centre started for a sun rays filter of a layer.
    /// </summary>
    public class SunLightRaysFilterChanged : PubSubEvent<SunLightRaysFilterChangedParameters>
    {
    }
}
