namespace Common.Core.Interfaces
{
    public interface IStatefullObject<T>
    {
    }
}
