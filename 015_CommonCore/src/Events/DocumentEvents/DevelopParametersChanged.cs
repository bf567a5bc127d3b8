using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// A develop setting of the current layer (lens distortion, chromatic aberration, defringe)
    /// took a new value.
    /// </summary>
    public class DevelopParametersChanged : PubSubEvent<DevelopParametersChangedParameters>
    {
    }
}
