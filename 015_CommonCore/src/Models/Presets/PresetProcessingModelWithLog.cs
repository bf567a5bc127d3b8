using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using Unity;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// PresetProcessingModelWithLog.
    /// </summary>
    /// <seealso cref="PresetProcessingModel" />
    public class PresetProcessingModelWithLog : PresetProcessingModel
    {
        /// <summary>
        /// The stopwatch.
        /// </summary>
        private readonly Stopwatch _stopwatch;

        /// <summary>
        /// Initializes a new instance of the <see cref="PresetProcessingModelWithLog"/> class.
        /// </summary>
        /// <param name="filtersInfo">The <see cref="IFiltersInfo"/>.</param>
        /// <param name="factory">The <see cref="IResultFactory"/>.</param>
        [InjectionConstructor]
        public PresetProcessingModelWithLog(IFiltersInfo filtersInfo, IResultFactory factory) : base(filtersInfo, factory)
        {
            // One stopwatch per instance, so overlapping renders on the same instance would
            // overwrite each other's timing.
            _stopwatch = new Stopwatch();
        }

        /// <inheritdoc />
        protected override BitmapSource GetBitmapSource(IProcessingExtended processing, RenderSetting renderSetting)
        {
            // Restart zeroes the previous measurement, so each log line reports only this render.
            _stopwatch.Restart();
            var ret = base.GetBitmapSource(processing, renderSetting);
            _stopwatch.Stop();

            // Elapsed time is logged only after the base render returns; if it throws, nothing is
            // logged.
            Log.PreviewPresetPerformance($"Render preset: \t{_stopwatch.Elapsed.TotalMilliseconds} ");
            return ret;
        }
    }
}
