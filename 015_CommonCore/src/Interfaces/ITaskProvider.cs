namespace Common.Core.Interfaces
{
    public interface ITaskProvider
    {
    }
}
