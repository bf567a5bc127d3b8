namespace Common.Core.Interfaces
{
    /// <summary>
    /// Keeps the catalogue in step with edited documents.
    /// </summary>
    public interface IBindManager
    {
        void DocumentUpdated(string documentGuid);
    }
}
