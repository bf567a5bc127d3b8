/*
 * Turns Prism aggregator events into plain C# events for one view model. A ShowProgress event,
 * handled on the UI thread, makes the indicator visible on a hidden-to-visible change and
 * publishes BlockUI if that info asks for it. It then adopts the given ProgressInfo and forwards
 * that info's percent and count updates. HideProgress hides the indicator and publishes UnblockUI.
 * RequestCancelOperation publishes CancelProgress, which this same model receives and uses to
 * cancel the ProgressInfo it currently holds. The state shared by these handlers is the visibility
 * flag and the current ProgressInfo, whose handler subscriptions move whenever a different
 * instance arrives.
 */
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.ProgressIndicator.Models
{
    class ProgressIndicatorModel
    {
        /// <summary>
        /// Raised when ShowProgress changes the indicator from hidden to visible, and on every
        /// HideProgress, even if the indicator is already hidden.
        /// </summary>
        public event Action<bool> IsVisibleChanged;
        public event Action<ProgressInfo> ProgressChanged;
        public event Action<double> CurrentProgressPercentChanged;
        public event Action<int> TotalProgressChanged;

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The info whose events are currently forwarded. It is kept after a hide, so a later show
        /// with the same instance does not raise ProgressChanged again.
        /// </summary>
        private ProgressInfo _currentProgressInfo;
        private bool _progressVisible;

        public ProgressIndicatorModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// The model's own OnCancelProgress subscription receives this publish, so cancelling
        /// reaches the current ProgressInfo through the aggregator.
        /// </summary>
        public void RequestCancelOperation()
        {
            CancelProgress cancelProgress = null;
            cancelProgress = _eventAggregator.GetEvent<CancelProgress>();
            cancelProgress.Publish();
        }

        private void Init()
        {
            ShowProgress showProgress = null;
            showProgress = _eventAggregator.GetEvent<ShowProgress>();
            // The false argument makes Prism keep only a weak reference, so the subscription lasts
            // only while something else, here the owning view model, keeps this model alive.
            showProgress.Subscribe(OnShowProgress, ThreadOption.UIThread, false);

            HideProgress hideProgress = null;
            hideProgress = _eventAggregator.GetEvent<HideProgress>();
            hideProgress.Subscribe(OnHideProgress, ThreadOption.UIThread, false);

            CancelProgress cancelProgress = null;
            cancelProgress = _eventAggregator.GetEvent<CancelProgress>();
            // No ThreadOption is given, so the handler runs on the publisher's thread, not the UI
            // thread.
            cancelProgress.Subscribe(OnCancelProgress, false);
        }

        private void OnCancelProgress()
        {
            // The info is still null if no ShowProgress has arrived yet, and the cancel request is
            // then ignored.
            _currentProgressInfo?.Cancel();
        }

        private void OnShowProgress(ProgressInfo progressInfo)
        {
            if (progressInfo == null)
                return;

            // Only a hidden-to-visible change raises visibility and blocking. A second
            // ShowProgress while visible only swaps the info, so the BlockUI flag of that later
            // info has no effect.
            if (_progressVisible == false)
            {
                _progressVisible = true;
                RaiseIsVisibleChanged(_progressVisible);

                if (progressInfo.BlockUI)
                {
                    RaiseBlockUnblockUI(_progressVisible);
                }
            }

            RaiseProgressChanged(progressInfo);
        }

        private void OnHideProgress()
        {
            // There is no guard here, so UnblockUI is published even when the matching show never
            // blocked the UI.
            _progressVisible = false;
            RaiseIsVisibleChanged(_progressVisible);
            RaiseBlockUnblockUI(_progressVisible);
        }

        private void RaiseIsVisibleChanged(bool isVisible)
        {
            IsVisibleChanged?.Invoke(isVisible);
        }

        private void RaiseProgressChanged(ProgressInfo progressInfo)
        {
            // This compares by reference. Passing the same instance again does nothing here, so
            // repeated shows of one info update the UI only through that info's own events.
            if (_currentProgressInfo != progressInfo)
            {
                if (_currentProgressInfo != null)
                {
                    // The handlers are detached from the previous info so it can no longer drive
                    // the numbers shown for the new one.
                    _currentProgressInfo.ProgressPercentChanged -= OnProgressPercentChanged;
                    _currentProgressInfo.ProgressTotalChanged -= OnTotalProgressChanged;
                }
                
                _currentProgressInfo = progressInfo;
                _currentProgressInfo.ProgressPercentChanged += OnProgressPercentChanged;
                _currentProgressInfo.ProgressTotalChanged += OnTotalProgressChanged;
                ProgressChanged?.Invoke(_currentProgressInfo);
            }
        }

        private void OnTotalProgressChanged(int processedItems)
        {
            TotalProgressChanged?.Invoke(processedItems);
        }

        private void OnProgressPercentChanged(double percent)
        {
            CurrentProgressPercentChanged?.Invoke(percent);
        }

        private void RaiseBlockUnblockUI(bool doBlock)
        {
            if (doBlock)
            {
                BlockUI blockUI = _eventAggregator.GetEvent<BlockUI>();
                blockUI.Publish();
            }
            else
            {
                UnblockUI unblockUI = _eventAggregator.GetEvent<UnblockUI>();
                unblockUI.Publish();
            }
        }
    }
}
