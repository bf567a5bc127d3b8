namespace Common.Core.Interfaces.History
{
    public interface IDocumentManagersArgsPack
    {
    }
}
