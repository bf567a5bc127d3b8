/*
 * Collects an image document's seven managers and services into one DocumentManagersArgsPack, or
 * returns null when any of them is missing.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;


namespace Common.Core.Models.HistoryStep
{
    public class DocumentToManagerArgsConverter : IDocumentToManagerArgsConverter
    {
        private readonly object _syncRoot = new object();


        /// <summary>
        /// Returns null for a null document and as soon as any manager is null, so a returned pack
        /// always has every property set. The lock only serializes concurrent calls on this
        /// converter instance. It does not lock the document, whose properties are read one at a
        /// time.
        /// </summary>
        public IDocumentManagersArgsPack Convert(IImageDocument document)
        {
            if (document == null)
                return null;

            var managersArgs = new DocumentManagersArgsPack();

            lock (_syncRoot)
            {
                if (document.CacheManager == null)
                    return null;
                managersArgs.CacheManager = document.CacheManager;

                if (document.LayersManager == null)
                    return null;
                managersArgs.LayersManager = document.LayersManager;

                if (document.ImageStorage == null)
                    return null;
                managersArgs.ImageStorage = document.ImageStorage;

                if (document.NumberGeneratorService == null)
                    return null;
                managersArgs.NumberGeneratorService = document.NumberGeneratorService;

                if (document.FlipRotateImageManager == null)
                    return null;
                managersArgs.FlipRotateImageManager = document.FlipRotateImageManager;

                if (document.CropManager == null)
                    return null;
                managersArgs.CropManager = document.CropManager;

                if (document.BrushService == null)
                    return null;
                managersArgs.BrushService = document.BrushService;
            }

            return managersArgs;
        }
    }
}
