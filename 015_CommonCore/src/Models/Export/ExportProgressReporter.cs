using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Abstract;

namespace Common.Core.Models.Export
{
    /// <summary>
    /// Shows the share of the files exported on the export's progress.
    /// </summary>
    public class ExportProgressReporter : ProgressReporter
    {
        private readonly ProgressInfo _progressInfo;

        public ExportProgressReporter(ProgressInfo progressInfo)
        {
            _progressInfo = progressInfo;
        }

        protected override void ReportProgress(double progressPercentage)
        {
            _progressInfo.SetProgressPercent(progressPercentage);
        }
    }
}
