/*
 * Carries a document's cache, layers, image storage, ID generator, flip-rotate, crop and brush
 * services as one object. The setters are internal, so code outside this assembly can only read
 * the pack; DocumentToManagerArgsConverter fills it only when all seven are present.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Services;


namespace Common.Core.Models.HistoryStep
{
    public class DocumentManagersArgsPack : IDocumentManagersArgsPack
    {
        public ICacheManager CacheManager { get; internal set; }

        public ILayersManager LayersManager { get; internal set; }

        public IImageStorage ImageStorage { get; internal set; }

        public INumberGeneratorService NumberGeneratorService { get; internal set; }

        public FlipRotateImageManager FlipRotateImageManager { get; internal set; }

        public CropManager CropManager { get; internal set; }

        public BrushService BrushService { get; internal set; }
    }
}
