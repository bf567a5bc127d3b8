namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// The outcome of applying a saved history step, with the layer to make current.
    /// </summary>
    public interface IDeserializeHistoryStepResult : IHistoryParseResult
    {
        int CurrentLayerPosition { get; set; }

        bool OrientationCanged { get; set; }
    }
}
