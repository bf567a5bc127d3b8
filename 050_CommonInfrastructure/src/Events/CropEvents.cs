namespace Common.Infrastructure.Events
{
    using global::Common.Infrastructure.DataModels;
    using Prism.Events;

    /// <summary>
    /// Class CropEvents.
    /// </summary>
    public static class CropEvents
    {
        /// <summary>
        /// Crop Angle Changed Event.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{double}" />
        public class CropAngleChangedEvent : PubSubEvent<double>
        {
        }

        /// <summary>
        /// Crop Angle Changing Event.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{double}" />
        public class CropAngleChangingEvent : PubSubEvent<double>
        {
        }

        /// <summary>
        /// Crop Angle Is Changing Event.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{bool}" />
        public class CropAngleIsChangingEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Crop Angle Manipulation Event.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{bool}" />
        public class CropAngleManipulationEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Crop Execute Event.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent{bool}" />
        public class CropExecuteEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropHeightChangedEvent" />.
        /// </summary>
        public class CropHeightChangedEvent : PubSubEvent<int>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropHeightChangingEvent" />.
        /// </summary>
        public class CropHeightChangingEvent : PubSubEvent<int>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropIsGoldenRatioChangedEvent" />.
        /// </summary>
        public class CropIsGoldenRatioChangedEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropIsGoldenRatioChangingEvent" />.
        /// </summary>
        public class CropIsGoldenRatioChangingEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropModeChangedEvent" />.
        /// </summary>
        public class CropModeChangedEvent : PubSubEvent<CropMode>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropModeChangingEvent" />.
        /// </summary>
        public class CropModeChangingEvent : PubSubEvent<CropMode>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropResetEvent" />.
        /// </summary>
        public class CropResetEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropWidthChangedEvent" />.
        /// </summary>
        public class CropWidthChangedEvent : PubSubEvent<int>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropWidthChangingEvent" />.
        /// </summary>
        public class CropWidthChangingEvent : PubSubEvent<int>
        {
        }

        /// <summary>
        /// Defines the <see cref="CropProcessingEvent" />.
        /// </summary>
        public class CropProcessingEvent : PubSubEvent<bool>
        {
        }
    }
}
