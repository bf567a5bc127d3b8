/*
 * Holds what a progress indicator shows for one operation. It starts indeterminate and becomes
 * determinate once a total or a percentage is set. A new percentage is both stored and raised as
 * an event, while a processed count is only raised and never stored. Cancelling works only when a
 * token source was given; without one, Cancel does nothing and GetIsCanceledByUser gives false.
 */
using System;
using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// What the progress indicator shows for one operation: a message, either a percentage or a
    /// count of processed items, and a way to cancel it.
    /// </summary>
    public class ProgressInfo
    {
        private readonly CancellationTokenSource _cancellationTokenSource;

        public ProgressInfo(string message, bool isProgressPercent = false, CancellationTokenSource cancellationTokenSource = null)
        {
            Message = message;
            IsProgressPercent = isProgressPercent;
            _cancellationTokenSource = cancellationTokenSource;
            IsIndeterminate = true;
        }

        public event Action<double> ProgressPercentChanged;

        public event Action<int> ProgressTotalChanged;

        public string Message { get; }

        public bool IsProgressPercent { get; }

        public bool IsIndeterminate { get; private set; }

        public bool IsCancelPossible => _cancellationTokenSource != null;

        public virtual bool BlockUI => false;

        public int TotalItems { get; private set; }

        public double ProgressPercent { get; private set; }

        public void SetTotalItems(int totalItems)
        {
            TotalItems = totalItems;
            // Makes the indicator determinate but raises no event, so listeners read TotalItems
            // themselves.
            IsIndeterminate = false;
        }

        public void SetProgressPercent(double percent)
        {
            ProgressPercent = percent;
            IsIndeterminate = false;
            ProgressPercentChanged?.Invoke(percent);
        }

        public void SetProcessedItems(int processedItems)
        {
            // The count is not kept here, so a listener that needs it must track it.
            ProgressTotalChanged?.Invoke(processedItems);
        }

        /// <summary>
        /// With no source, the null-conditional yields null, and comparing with true gives false.
        /// </summary>
        public bool GetIsCanceledByUser() => _cancellationTokenSource?.IsCancellationRequested == true;

        public void Cancel() => _cancellationTokenSource?.Cancel();
    }
}
