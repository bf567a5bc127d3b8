using Common.Core.DataModels.Parameters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Raised after a new preset has been saved from the current document.
    /// </summary>
    public class PresetAdded : PubSubEvent<PresetAddedParamters>
    {
    }
}
