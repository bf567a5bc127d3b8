using System.Collections.Generic;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The fields of one image state (a step of an image's history).
    /// </summary>
    public interface IDBImageStateData
    {
        string Guid { get; set; }

        string Name { get; set; }

        string Data { get; set; }

        string Hash { get; set; }

        bool IsOriginal { get; set; }

        string CropInfo { get; set; }

        long ImageOrientation { get; set; }

        List<OSPath> ResourcesNames { get; set; }
    }
}
