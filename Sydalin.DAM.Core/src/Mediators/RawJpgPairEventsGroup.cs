namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The event group of the RAW and JPEG pairs in the event mediator container; no event of it is used yet.
    /// </summary>
    public class RawJpgPairEventsGroup
    {
    }
}
