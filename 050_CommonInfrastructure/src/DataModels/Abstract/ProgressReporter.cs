namespace Common.Infrastructure.DataModels.Abstract
{
    /// <summary>
    /// Counts processed items against a total and hands on the share done as a percentage.
    /// </summary>
    public abstract class ProgressReporter
    {
        private readonly object _syncRoot = new object();
        private int _processedCount;

        public int TotalCount { get; private set; }

        public void SetTotalCount(int totalCount)
        {
            lock (_syncRoot)
            {
                TotalCount = totalCount;
                _processedCount = 0;
            }
        }

        /// <summary>
        /// Adds the newly processed items; with no total set the percentage stays at zero.
        /// </summary>
        public void ReportProgress(int processedItems)
        {
            double percentage;
            lock (_syncRoot)
            {
                _processedCount += processedItems;
                percentage = TotalCount > 0 ? _processedCount * 100d / TotalCount : 0d;
            }

            ReportProgress(percentage);
        }

        protected abstract void ReportProgress(double progressPercentage);
    }
}
