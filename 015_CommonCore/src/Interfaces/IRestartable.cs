namespace Common.Core.Interfaces
{
    /// <summary>
    /// A service that can be stopped and started again with its settings.
    /// </summary>
    public interface IRestartable
    {
        void Restart();
    }
}
