/*
 * Wraps a BrushManager for masking-brush and gradient-mask work, and records history steps and
 * analytics events when a brush or gradient is saved. Most methods forward unchanged to the
 * manager. The service keeps its own state: whether any stroke has happened since the last
 * controller was created, and the layout name used in history text. CreateMiplBrushController
 * clears the stroke flag and Stroke sets it. SaveBrush and IsBrushExist read the flag, so a
 * stroke-free session saves as a cancel rather than a history step.
 */
using System;
using System.Threading;
using System.Windows;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;

namespace Common.Core.Services
{
    /// <summary>
    ///     BrushController - Service for brush related tasks.
    /// </summary>
    public class BrushService
    {
        /// <summary>
        /// Receives the analytics events sent by the Save methods.
        /// </summary>
        private readonly IAnalyticsHelper _analyticsHelper;
        private BrushManager _brushManager;

        /// <summary>
        /// Captured only by CreateMiplBrushController. It is used in gradient and one-argument
        /// SaveBrush history text and stays null until that method first runs.
        /// </summary>
        private string _layoutName;


        private HistoryService _historyService;

        /// <summary>
        /// True once Stroke has run after the most recent controller creation. It decides whether
        /// SaveBrush records a step or reports a cancel.
        /// </summary>
        private bool _isStroke;

        public BrushService(HistoryService historyService, BrushManager brushManager, IAnalyticsHelper analyticsHelper)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));

            if (brushManager == null) throw new ArgumentNullException(nameof(brushManager));

            _historyService = historyService;
            _brushManager = brushManager;
            _analyticsHelper = analyticsHelper;
        }

        public uint IDLayer => _brushManager.IDLayer;

        public void BeginUpdate()
        {
            _brushManager.BeginUpdate();
        }

        public void EndUpdate()
        {
            _brushManager.EndUpdate();
        }

        public void CreateMiplBrushController(Interfaces.ILayout layout)
        {
            // Clears the flag so strokes made under a previous controller do not count for this
            // one.
            _isStroke = false;

            _layoutName = layout.Name;

            _brushManager.CreateMiplBrushController(layout);
        }

        public void CreateMiplBrushControllerWithoutName(Interfaces.ILayout layout)
        {
            // Clears the stroke flag but keeps _layoutName from the last named call. A null name
            // formats as empty text, so the first save would read ": Gradient Mask Applied".
            _isStroke = false;

            _brushManager.CreateMiplBrushController(layout);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _brushManager.SetBrushSetting(brushSetting);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            _brushManager.SetMaskSetting(maskSetting);
        }

        public void ForceDensityFeatherApplying()
        {
            _brushManager.ForceDensityFeatherApplying();
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushManager.SetBrushMode(brushMode);
        }

        public void StartBrush()
        {
            _brushManager.StartBrush();
        }

        public void FinishBrush()
        {
            _brushManager.FinishBrush();
        }

        public void SaveLinearGradient(string photoId, CancellationToken cancellationToken)
        {
            // The template is translated before formatting, so the translated text must keep the
            // {0} placeholder. With layout "Sky", the result is "Sky: Gradient Mask Applied".
            var strStep = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), _layoutName);

            // The history step comes first; if AddStep throws, no analytics event is sent.
            _historyService.AddStep(strStep, cancellationToken);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.GradientMaskApply,
                LicenseChecker.Instance.IsTrial, photoId: photoId);
        }

        public void SaveRadialGradient(string photoId, CancellationToken cancellationToken)
        {
            // Uses the same history text as the linear gradient; only the analytics event differs.
            var strStep = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), _layoutName);

            _historyService.AddStep(strStep, cancellationToken);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.RadialMaskApply,
                LicenseChecker.Instance.IsTrial, photoId: photoId);
        }

        public void SaveBrush(string photoId, CancellationToken cancellationToken)
        {
            // With no stroke since the controller was created, no history step is added. A cancel
            // event is sent with an empty photo id in place of the supplied one.
            if (!_isStroke)
            {
                _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.MaskingBrushCancel,
                    LicenseChecker.Instance.IsTrial,
                    photoId: string.Empty);
                return;
            }

            var strStep = string.Format(TranslatorExtension.Translate("{0}: Strokes Finished"), _layoutName);

            _historyService.AddStep(strStep, cancellationToken);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.MaskingBrushApply, LicenseChecker.Instance.IsTrial,
                photoId: photoId);
        }

        /// <summary>
        /// Same flow as the overload above, but the caller's name replaces the stored layout name
        /// in the step text.
        /// </summary>
        public void SaveBrush(string customLayoutName, string photoId, CancellationToken cancellationToken)
        {
            if (!_isStroke)
            {
                _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.MaskingBrushCancel,
                    LicenseChecker.Instance.IsTrial,
                    photoId: string.Empty);
                return;
            }

            var strStep = string.Format(TranslatorExtension.Translate("{0}: Strokes Finished"), customLayoutName);

            _historyService.AddStep(strStep, cancellationToken);
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.MaskingBrushApply, LicenseChecker.Instance.IsTrial,
                photoId: photoId);
        }

        public void CancelBrush()
        {
            _brushManager.CancelBrush();
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyLinearGradient(setting, isPreview);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyRadialGradient(setting, isPreview);
        }

        public void Stroke(Point point)
        {
            // The flag is set only after the manager accepts the point, so a throwing Stroke
            // leaves it unchanged.
            _brushManager.Stroke(point);

            if (!_isStroke)
            {
                _isStroke = true;
            }
        }

        public void StartReceiveMask()
        {
            _brushManager.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _brushManager.StopReceiveMask();
        }

        public void FreeResources()
        {
            _brushManager.FreeResources();
        }

        public void SetImageOrientation(Infrastructure.Models.FlipRotate.FlipRotateInfo flipRotateInfo)
        {
            _brushManager.SetBrushImageOrientation(flipRotateInfo);
        }

        /// <summary>
        /// Reports the service's stroke flag, not manager state. CancelBrush and FinishBrush do not
        /// clear it; only creating a controller does.
        /// </summary>
        public bool IsBrushExist()
        {
            return _isStroke;
        }
    }
}
