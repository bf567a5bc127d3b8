using System;
using System.Threading;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Preview preset synchronization
    /// </summary>
    public class PreviewSynchronization : IDisposable
    {
        /// <summary>
        /// Preview cancellation
        /// </summary>
        private CancellationTokenSource _previewCancellationTokenSource;

        /// <summary>
        /// Gets the preview cancellation token.
        /// </summary>
        public CancellationToken PreviewCancellationToken
        {
            // Each instance owns one token source; once cancelled it stays cancelled, so a fresh
            // preview run needs a new instance.
            get { return _previewCancellationTokenSource.Token; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewSynchronization"/> class.
        /// </summary>
        public PreviewSynchronization()
        {
            _previewCancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Cancels the object.
        /// </summary>
        public void CancelObject()
        {
            // Cancel after Dispose throws ObjectDisposedException, so callers must cancel before
            // disposing.
            _previewCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _previewCancellationTokenSource.Dispose();
        }
    }
}
