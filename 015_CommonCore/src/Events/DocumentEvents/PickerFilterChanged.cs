using Common.Core.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// The white balance picker started for a filter: a click on the image sets its temperature and tint.
    /// </summary>
    public class PickerFilterChanged : PubSubEvent<IFilterDTO>
    {
    }
}
