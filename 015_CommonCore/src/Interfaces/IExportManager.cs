using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Exports the edited image to a file.
    /// </summary>
    public interface IExportManager
    {
        event Action ExportProsessingFinished;
    }
}
