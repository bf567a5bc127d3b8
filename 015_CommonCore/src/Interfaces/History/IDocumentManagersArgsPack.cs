using Common.Core.Managers;
using Common.Core.Services;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// The managers of a document that applying a history step needs.
    /// </summary>
    public interface IDocumentManagersArgsPack
    {
        ICacheManager CacheManager { get; }

        ILayersManager LayersManager { get; }

        IImageStorage ImageStorage { get; }

        INumberGeneratorService NumberGeneratorService { get; }

        FlipRotateImageManager FlipRotateImageManager { get; }

        CropManager CropManager { get; }

        BrushService BrushService { get; }
    }
}
