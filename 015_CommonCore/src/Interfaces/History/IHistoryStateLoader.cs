namespace Common.Core.Interfaces.History
{
    public interface IHistoryStateLoader
    {
    }
}
