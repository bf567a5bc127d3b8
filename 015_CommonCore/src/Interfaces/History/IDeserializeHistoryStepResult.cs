namespace Common.Core.Interfaces.History
{
    public interface IDeserializeHistoryStepResult
    {
    }
}
