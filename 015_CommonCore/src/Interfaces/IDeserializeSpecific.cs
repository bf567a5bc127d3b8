namespace Common.Core.Interfaces
{
    public interface IDeserializeSpecific<T>
    {
    }
}
