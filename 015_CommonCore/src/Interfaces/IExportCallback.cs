namespace Common.Core.Interfaces
{
    /// <summary>
    /// Told when an export of a file starts and ends (the path is null when nothing was written).
    /// </summary>
    public interface IExportCallback
    {
        void OnExportStarted(string filePath);

        void OnExportFinished(string filePath);
    }
}
