namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Gathers the managers of a document that applying a history step needs.
    /// </summary>
    public interface IDocumentToManagerArgsConverter
    {
        IDocumentManagersArgsPack Convert(IImageDocument document);
    }
}
