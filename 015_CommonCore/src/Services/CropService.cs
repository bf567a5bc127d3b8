/*
 * Applies or cancels an image crop, records the apply in undo history and reports both outcomes to
 * analytics with the trial-license flag. It also returns the document's image without the crop for
 * fit-to-screen display. Cancelling touches neither the crop manager nor the history.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Services
{
    public class CropService
    {
        private HistoryService _historyService;
        private CropManager _cropManager;
        private readonly IAnalyticsHelper _analyticsHelper;

        public CropService(HistoryService historyService, CropManager cropManager, IAnalyticsHelper analyticsHelper)
        {
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _cropManager = cropManager.OrThrowIfNull(nameof(cropManager));
            // Stored without the null check applied to the other two dependencies.
            _analyticsHelper = analyticsHelper;
        }

        /// <summary> Метод делает обрезку изображения </summary>
        /// <param name="document">Документ, который будет обрезан</param>
        /// <param name="cropAdjustment">Настройки обрезки</param>
        public Task CropImage(IImageDocument document, ICropAdjustment cropAdjustment, CancellationToken cancellationToken)
        {
            // The crop task is captured, not awaited, so the history step and analytics event go
            // out as soon as the crop starts. The task is handed back for the caller to await.
            var task =_cropManager.CropImage(document, cropAdjustment, cancellationToken);
            _historyService.AddStep(TranslatorExtension.Translate("Crop: Apply"), cancellationToken, isActive: true);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.CropToolApply, LicenseChecker.Instance.IsTrial);
            return task; 
        }
        
        /// <summary> Метод обрабатывает событие отмены обрезки изображения </summary>
        public Task<bool> CropCancel()
        {
            // Cancel only reports to analytics, and the caller receives that send's boolean
            // result.
            return _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.CropToolCancel, LicenseChecker.Instance.IsTrial);
        }

        public Task<ImageVary> GetFitToScreenWithoutCropAsync(IImageDocument document)
        {
            return _cropManager.GetImageWithoutCropAsync(document);
        }
    }
}
