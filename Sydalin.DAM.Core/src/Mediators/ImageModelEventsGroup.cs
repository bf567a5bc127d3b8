namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The event group of the image models in the event mediator container; no event of it is used yet.
    /// </summary>
    public class ImageModelEventsGroup
    {
    }
}
