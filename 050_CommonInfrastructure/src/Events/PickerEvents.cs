namespace Common.Infrastructure.Events
{
    using System.Collections.Generic;
    using MiplWrapper;
    using Prism.Events;

    /// <summary>
    /// Class PickerEvents.
    /// </summary>
    public static class PickerEvents
    {
        /// <summary>
        /// Class PreviewMatrixDataChanged.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{System.Collections.Generic.List{MiplWrapper.ColorData}}" />
        public class PreviewMatrixDataChanged : PubSubEvent<List<ColorData>>
        {
        }
    }
}
