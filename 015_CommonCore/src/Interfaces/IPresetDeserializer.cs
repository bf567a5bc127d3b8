using Common.Core.DTO;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics;
using Common.MVVM.Extensions;
using MiplWrapper;
using PListNet.Nodes;
using PListNet;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Reads presets from plists.
    /// </summary>
    public interface IPresetDeserializer
    {
        IFiltersGroupDTO GetPreset(DictionaryNode rootNode, string path, string presetName, int idGroup);
    }
}
