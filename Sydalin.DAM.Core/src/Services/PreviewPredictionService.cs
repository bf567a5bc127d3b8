using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Services
{
    /// <summary>
    /// Reads the previews of the image shown, small first so something is shown at once, then
    /// the largest; and reads ahead the largest previews of the images beside it in the gallery,
    /// the ones the user most likely goes to next.
    /// </summary>
    public class PreviewPredictionService
    {
        private static readonly PreviewSizeEnum[] ShownSizes = { PreviewSizeEnum.Min, PreviewSizeEnum.Max };
        private static readonly int[] PredictedOffsets = { 1, -1 };

        private readonly IPreviewManager _previewManager;
        private readonly ITaskManager _taskManager;
        private readonly GalleryManager _galleryManager;

        public PreviewPredictionService(IPreviewManager previewManager, ITaskManager taskManager, GalleryManager galleryManager)
        {
            _previewManager = previewManager;
            _taskManager = taskManager;
            _galleryManager = galleryManager;
        }

        /// <summary>
        /// Each preview larger than the one already shown (memoryPreview, null for none) is handed
        /// to onPreviewUpdated as it is read, on a worker thread.
        /// </summary>
        public void GetPreviewsWithPrediction(IDAMImageModel imageModel, IImagePreviewDataModel memoryPreview, Action<IImagePreviewDataModel> onPreviewUpdated)
        {
            _taskManager.Schedule(() =>
            {
                foreach (PreviewSizeEnum size in ShownSizes)
                {
                    if (memoryPreview == null || memoryPreview.PreviewSize < size)
                    {
                        IImagePreviewDataModel preview = _previewManager.GetPreview(imageModel, size);
                        if (preview != null)
                        {
                            onPreviewUpdated(preview);
                        }
                    }
                }

                PredictNextPreviews(imageModel);
            }, PriorityEnum.HighPriority);
        }

        private void PredictNextPreviews(IDAMImageModel imageModel)
        {
            IReadOnlyList<IDAMImageModel> images = _galleryManager.Images;
            int index = -1;
            for (int i = 0; i < images.Count; i++)
            {
                if (images[i].Guid == imageModel.Guid)
                {
                    index = i;
                    break;
                }
            }

            if (index < 0)
            {
                return;
            }

            foreach (int offset in PredictedOffsets)
            {
                int predictedIndex = index + offset;
                if (predictedIndex >= 0 && predictedIndex < images.Count)
                {
                    IDAMImageModel predicted = images[predictedIndex];
                    _taskManager.Schedule(() => _previewManager.GetPreview(predicted, PreviewSizeEnum.Max), PriorityEnum.LowPriority);
                }
            }
        }
    }
}
