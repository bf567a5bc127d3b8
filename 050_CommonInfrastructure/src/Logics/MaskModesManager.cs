/*
 * Lazily created singleton that remembers the last mask tool the user navigated to and can return
 * to it; NavigationManager does the actual navigation. NavigateToMode accepts only modes that
 * IsMaskMode lists, records them and then navigates, while NavigateToActualMode reopens the
 * recorded mode, or Brush if there is none. It also publishes CreateLuminosityMaskEvent through
 * the shared Prism aggregator.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Prism.Events;
using System;

namespace Common.Infrastructure.Logics
{
    public class MaskModesManager
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Null until the first accepted NavigateToMode. It is recorded even when NavigationManager
        /// then refuses the move, for example while locked by license.
        /// </summary>
        private NavigationToViewEnum? _previousMaskMode;

        public static MaskModesManager Instance => _instance.Value;

        private MaskModesManager()
        {
            // Taken once here, so a later EventContainer.SetEventAggregator does not reach this
            // instance.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void NavigateToActualMode()
        {
            NavigationToViewEnum actualMode = GetActualMode();
            NavigationManager.Instance.NavigateToModule(actualMode);
        }

        public void NavigateToMode(NavigationToViewEnum navigationToViewEnum)
        {
            // A non-mask mode is ignored completely: it is neither recorded nor navigated to.
            if (IsMaskMode(navigationToViewEnum))
            {
                _previousMaskMode = navigationToViewEnum;
                NavigationManager.Instance.NavigateToModule(navigationToViewEnum);
            }
        }

        public bool IsMaskMode(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.DodgeBurn:
                case NavigationToViewEnum.SetOrientation:
                case NavigationToViewEnum.SunRays:
                    return true;
                default:
                    return false;
            }
        }

        public void SetLuminosityMask(uint layoutId)
        {
            _eventAggregator.GetEvent<CreateLuminosityMaskEvent>().Publish(layoutId);
        }

        public NavigationToViewEnum GetActualMode()
        {
            return _previousMaskMode ?? NavigationToViewEnum.Brush;
        }

        /// <summary>
        /// Lazy&lt;T&gt; with default settings is thread-safe, so only one instance is ever built.
        /// </summary>
        private static readonly Lazy<MaskModesManager> _instance = new Lazy<MaskModesManager>(() =>
        {
            return new MaskModesManager();
        });
    }
}
