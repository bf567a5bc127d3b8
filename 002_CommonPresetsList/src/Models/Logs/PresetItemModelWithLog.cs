/*
 * Adds timing to a preset item's preview request. A stopwatch is restarted when the preview update
 * starts and stopped when OnPreviewUpdated runs. The elapsed milliseconds and preset name then go
 * to the performance log.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics.Loggers;
using Common.PresetsList.ViewModels;


namespace Common.PresetsList.Models.Logs
{
    public class PresetItemModelWithLog : PresetItemModel
    {
        private readonly System.Diagnostics.Stopwatch _stopwatchCommon;

        public PresetItemModelWithLog(IPresetsService presetsService, IFiltersGroupDTO dto) : base(presetsService, dto)
        {
            _stopwatchCommon = new System.Diagnostics.Stopwatch();
        }

        protected override void OnPreviewUpdated(PresetUpdateResult result)
        {
            base.OnPreviewUpdated(result);
            // Stopped after the base handler returns, so the logged time includes the base class's
            // result handling.
            _stopwatchCommon.Stop();
            Log.PreviewPresetPerformance($"Request preset:  \t{_stopwatchCommon.Elapsed.TotalMilliseconds} \t" +
                                       $"{_updateDTO.Preset.Name} ");
        }

        protected override void UpdatePresetPreview(IPresetsService presetsService, PresetUpdateDTO updateDTO)
        {
            // Restarted rather than started, so each request is measured from zero even if an
            // earlier request was never logged.
            _stopwatchCommon.Restart();
            base.UpdatePresetPreview(presetsService, updateDTO);
        }
    }
}
