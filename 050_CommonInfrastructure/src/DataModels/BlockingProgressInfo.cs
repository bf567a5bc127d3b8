using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// Progress that blocks the rest of the UI while it is shown.
    /// </summary>
    public class BlockingProgressInfo : ProgressInfo
    {
        public BlockingProgressInfo(string message, bool isProgressPercent = false, CancellationTokenSource cancellationTokenSource = null)
            : base(message, isProgressPercent, cancellationTokenSource)
        {
        }

        public override bool BlockUI => true;
    }
}
