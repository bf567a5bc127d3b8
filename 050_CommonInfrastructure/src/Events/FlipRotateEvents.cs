namespace Common.Infrastructure.Events
{
    using Models.FlipRotate;
    using Prism.Events;

    /// <summary>
    /// Class FlipRotateEvents.
    /// </summary>
    public static class FlipRotateEvents
    {
        /// <summary>
        /// Class FlipRotateChanged.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{Common.Infrastructure.Models.FlipRotate.FlipRotateInfo}" />
        public class FlipRotateChanged : PubSubEvent<FlipRotateInfo>
        {
        }
    }
}
