namespace Common.Core.Interfaces
{
    public interface IRestartable
    {
    }
}
