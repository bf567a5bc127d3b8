namespace Common.Core.Interfaces
{
    public interface IDocumentInfoFactory<T>
    {
    }
}
