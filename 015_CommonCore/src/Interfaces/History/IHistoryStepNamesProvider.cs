namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// The names of history steps that several places write.
    /// </summary>
    public interface IHistoryStepNamesProvider
    {
        string GetDeleteFilterText(string filterName);

        string DeleteAllFiltersText(string layerName);
    }
}
