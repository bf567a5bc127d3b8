using System;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// What an export needs of an image: its document and managers (built on demand for an image
    /// that is not open), its original file, its size as shown (turned and cropped), and its
    /// orientation.
    /// </summary>
    public interface IExportInformationProvider : IDisposable
    {
        IImageDocument Document { get; }

        bool IsConstructed { get; }

        string OriginalImagePath { get; }

        string ExportFileName { get; }

        int OriginalImageWidth { get; }

        int OriginalImageHeight { get; }

        FlipRotateInfo FlipRotateInfo { get; }

        ICommonLayersManager GetLayersManager();

        IExportManager GetExportManager();

        /// <summary>
        /// The document counts as saved as it is now.
        /// </summary>
        void SetSaveCheckPoint();
    }
}
