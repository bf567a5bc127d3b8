/*
 * Checks that the progress view model follows ProgressInfo objects published through the shared
 * event aggregator. A counted operation shows "n of total", a percent operation shows a rounded
 * whole percent, and the cancel command cancels the token source it was given. The thread's
 * synchronization context is swapped for the one the ShowProgress event holds, so UI-thread
 * subscriptions run during Publish. The finally block restores the old context so later tests on
 * this thread keep it.
 */
using System.Threading;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Common.ProgressIndicator.ViewModels;
using Xunit;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.UI
{
    public class ProgressIndicatorViewModelTests
    {
        [Fact]
        public void TheIndicatorShowsCountsAndPercentAndCancelsTheOperation()
        {
            var events = EventContainer.EventInstance.EventAggregator;
            var viewModel = new ProgressIndicatorViewModel();

            // UI-thread messages go to the context the aggregator was made on; the test runs on it.
            var testContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(events.GetEvent<ShowProgress>().SynchronizationContext);
            try
            {
                var counted = new ProgressInfo("Importing");
                counted.SetTotalItems(12);
                events.GetEvent<ShowProgress>().Publish(counted);
                Assert.True(viewModel.IsVisible);
                Assert.Equal("Importing", viewModel.Message);
                Assert.Equal("0 of 12", viewModel.Progress);
                // Changing an already published ProgressInfo reaches the view model without
                // publishing it again.
                counted.SetProcessedItems(5);
                Assert.Equal("5 of 12", viewModel.Progress);
                Assert.False(viewModel.IsCancelPossible);

                var cancellation = new CancellationTokenSource();
                var percent = new ProgressInfo("Exporting", true, cancellation);
                events.GetEvent<ShowProgress>().Publish(percent);
                percent.SetProgressPercent(42.4);
                Assert.Equal("42%", viewModel.Progress);
                percent.SetProgressPercent(99.6);
                // 99.6 rounds to 100, so both the bar value and the text show the whole number, as
                // 42.4 gave 42.
                Assert.Equal(100, viewModel.ProgressCurrent);
                Assert.Equal("100%", viewModel.Progress);
                Assert.True(viewModel.IsCancelPossible);

                viewModel.CancelOperationCommand.Execute();
                Assert.True(cancellation.IsCancellationRequested);
                Assert.False(viewModel.IsCancelPossible);
                Assert.Equal("Canceling", viewModel.Message);

                events.GetEvent<HideProgress>().Publish();
                Assert.False(viewModel.IsVisible);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }
    }
}
