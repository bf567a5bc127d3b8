namespace Common.Core.Interfaces
{
    public interface IHistoryStepInfo
    {
    }
}
