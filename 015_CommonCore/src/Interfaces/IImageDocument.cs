/*
 * Brings together an open image: its original engine image and path, its layers with the current
 * layer, layout and filter, and the managers and services that edit, cache, record history for and
 * export it. Code given only the document can reach each of these through it.
 */
using System.Collections.Generic;
using System.Threading;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// An open image with its layers, its processing and the managers and services that edit it.
    /// </summary>
    public interface IImageDocument
    {
        IMiplImage Original { get; }

        string ImagePath { get; }

        string Name { get; set; }

        string Guid { get; }

        /// <summary>
        /// The document carries its own CancellationToken for work done on it.
        /// </summary>
        CancellationToken CancellationToken { get; }

        /// <summary>
        /// Layers has a setter, so the whole list can be replaced as well as edited.
        /// </summary>
        List<ILayer> Layers { get; set; }

        ILayer CurrentLayer { get; set; }

        ILayout CurrentLayout { get; set; }

        IFilterDTO CurrentFilter { get; set; }

        IDocumentInfo DocumentInfo { get; set; }

        IImageStorage ImageStorage { get; }

        ISerializeSpecific SerializeSpecific { get; }

        IProcessingManager ProcessingManager { get; }

        ICacheManager CacheManager { get; }

        INumberGeneratorService NumberGeneratorService { get; }

        HistoryManager HistoryManager { get; }

        HistoryService HistoryService { get; }

        ILayersManager LayersManager { get; }

        ILayersService LayersService { get; }

        IMasksService MasksService { get; }

        FiltersService FiltersService { get; }

        BrushService BrushService { get; }

        CropService CropService { get; }

        CloneAndStampService CloneAndStampService { get; }

        CropManager CropManager { get; }

        MaskManager MaskManager { get; }

        IExportManager ExportManager { get; }

        FlipRotateImageManager FlipRotateImageManager { get; }

        void SetSaveCheckPoint();
    }
}
