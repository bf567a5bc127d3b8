using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Settings;
using Common.Core.Models.Export;
using Common.Core.Operations.Layers;
using Common.Core.Operations;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System.Collections.Generic;
using System.Threading;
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
