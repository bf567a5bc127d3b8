/*
 * Lets compare and quick-compare visibility reach the image view only as far as the loaded mode's
 * settings allow. LoadModel records which of the two the mode permits and subscribes to the render
 * manager's compare change and the quick-compare event on the UI thread. It then resets compare to
 * hidden. UnloadModel removes both subscriptions and reports compare hidden. Changes that arrive
 * while the mode disallows them are dropped, not held for later.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Passes compare and quick-compare switches on to the view, as far as the loaded mode allows
    /// them.
    /// </summary>
    public class CompareVisibilityModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRenderManager _renderManager;
        private bool _isCanCompare;
        private bool _isCanQuickCompare;
        private SubscriptionToken _quickCompareToken;

        public event Action<bool> CompareVisibilityChanged;
        public event Action<bool> QuickCompareVisibilityChanged;

        public CompareVisibilityModel(IRenderManager renderManager)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _renderManager = renderManager;
        }

        /// <summary>
        /// A mode starts without compare.
        /// </summary>
        public void LoadModel(IControlSettings controlSettings)
        {
            // Read once per load, so a later change to the settings object is not seen until
            // LoadModel runs again.
            _isCanCompare = controlSettings.IsCanCompare;
            _isCanQuickCompare = controlSettings.IsCanQuickCompare;
            _renderManager.IsCompareVisibleChanged += OnCompareVisibleChanged;
            _quickCompareToken = _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnQuickCompareVisibilityChanged, ThreadOption.UIThread);
            // Runs after subscribing, so if this raises IsCompareVisibleChanged, the handler is
            // already attached.
            _renderManager.ImageState.SetIsCompareVisible(false);
        }

        public void UnloadModel()
        {
            _renderManager.IsCompareVisibleChanged -= OnCompareVisibleChanged;
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Unsubscribe(_quickCompareToken);
            // Reports compare hidden whatever _isCanCompare holds; quick compare gets no such
            // reset.
            CompareVisibilityChanged?.Invoke(false);
        }

        private void OnCompareVisibleChanged(bool isVisible)
        {
            if (_isCanCompare)
            {
                CompareVisibilityChanged?.Invoke(isVisible);
            }
        }

        private void OnQuickCompareVisibilityChanged(bool isVisible)
        {
            if (_isCanQuickCompare)
            {
                QuickCompareVisibilityChanged?.Invoke(isVisible);
            }
        }
    }
}
