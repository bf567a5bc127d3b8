/*
 * Mirrors the BlockUI and UnblockUI aggregator events into a single UIEnabledChanged event,
 * handled on the UI thread: BlockUI gives false and UnblockUI gives true. Every publish raises the
 * event, even when the flag already had that value. Like the progress model, it subscribes weakly,
 * so its owner must keep it alive.
 */
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.ProgressIndicator.Models
{
    class UIBlockerModel
    {
        public event Action<bool> UIEnabledChanged;

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Starts false, but nothing is raised until the first BlockUI or UnblockUI arrives. The
        /// field is only written, never read for decisions.
        /// </summary>
        private bool _uiEnabled;

        public UIBlockerModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            BlockUI blockUI = null;
            blockUI = _eventAggregator.GetEvent<BlockUI>();
            blockUI.Subscribe(OnBlockUI, ThreadOption.UIThread, false);

            UnblockUI unblockUI = null;
            unblockUI = _eventAggregator.GetEvent<UnblockUI>();
            unblockUI.Subscribe(OnUnblockUI, ThreadOption.UIThread, false);
        }

        private void OnBlockUI()
        {
            _uiEnabled = false;
            RaiseUIEnabledChanged(_uiEnabled);
        }

        private void OnUnblockUI()
        {
            _uiEnabled = true;
            RaiseUIEnabledChanged(_uiEnabled);
        }

        private void RaiseUIEnabledChanged(bool uiEnabled)
        {
            UIEnabledChanged?.Invoke(uiEnabled);
        }
    }
}
