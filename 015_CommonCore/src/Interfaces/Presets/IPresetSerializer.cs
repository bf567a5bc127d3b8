using Common.Core.Containers.Models;
using Common.Core.DTO;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Core.Processing.Presets;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.MVVM.Extensions;
using PListNet.Nodes;
using PListNet;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using Unity;

namespace Common.Core.Interfaces.Presets
{
    /// <summary>
    /// Writes presets to plists.
    /// </summary>
    public interface IPresetSerializer
    {
        SerializePresetResult Serialize(IFiltersGroupDTO preset, int priority, string pathToUserDirectory);
    }
}
