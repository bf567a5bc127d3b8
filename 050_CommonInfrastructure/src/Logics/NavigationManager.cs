/*
 * Singleton that tracks the current and previous UI module and decides whether a navigation
 * request goes through. Navigate is the gate: it refuses a repeat of the current module unless the
 * None flag is set, refuses everything but Login while locked by license, and records the move.
 * NavigateToModule then publishes NavigationToModuleEvent on the shared Prism aggregator, while
 * WaitNavigateToModule raises the ChangeModule .NET event instead. The manager starts locked,
 * entering Login locks it again, and only UnLockByLicense opens it.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Prism.Events;
using System;

namespace Common.Infrastructure.Logics
{
    public class NavigationManager
    {
        private static readonly object _syncRoot = new object();
        private readonly IEventAggregator _eventAggregator;
        private static NavigationManager _instance;

        /// <summary>
        /// Holds the enum's default value until the first accepted navigation.
        /// </summary>
        private NavigationToViewEnum _currentModule;
        private NavigationToViewEnum _previousModule;
        /// <summary>
        /// When set, the next navigation is accepted even to the current module. ResetNavigation
        /// and navigating to None set it, and any other accepted navigation clears it.
        /// </summary>
        private bool _noneModeOn;
        private bool _isFullscreenMode;
        /// <summary>
        /// Starts true, so until UnLockByLicense is called only Login can be reached.
        /// </summary>
        private bool _isLockedByLicense;

        private NavigationManager()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _isLockedByLicense = true;
        }

        public static NavigationManager Instance
        {
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists, and the
                // inner check stops two threads that both passed the outer one from each creating
                // an instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new NavigationManager();
                        }
                    }
                }

                return _instance;
            }
        }

        public void ResetNavigation()
        {
            _eventAggregator.GetEvent<ResetNavigationEvent>().Publish();
            // After a reset, the next navigation is accepted even if it targets the module that is
            // already current.
            _noneModeOn = true;
        }

        public event Action<NavigationToViewEnum> ChangeModule;

        public void NavigateToViewMode(ViewModesEnum viewMode)
        {
            switch (viewMode)
            {
                case ViewModesEnum.Gallery:
                    NavigateToModule(NavigationToViewEnum.Gallery);
                    break;
                case ViewModesEnum.SingleImage:
                    // Coming from Login, the single-image view opens HDRSelectDialog instead of
                    // Preview; any view mode not handled here does nothing.
                    var navigationMode = _currentModule == NavigationToViewEnum.Login
                        ? NavigationToViewEnum.HDRSelectDialog
                        : NavigationToViewEnum.Preview;
                    NavigateToModule(navigationMode);
                    break;
            }
        }

        public void NavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            // Subscribers hear of the change only when Navigate accepted it.
            if (Navigate(navigationToViewMode))
                _eventAggregator.GetEvent<NavigationToModuleEvent>().Publish(navigationToViewMode);
        }

        public void WaitNavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            // Passes the same gate, but the notification goes through the ChangeModule delegate,
            // called on the caller's thread, and no Prism event is published.
            if (Navigate(navigationToViewMode))
                RaiseChangeModule(navigationToViewMode);
        }

        public void LockByLicense()
        {
            _isLockedByLicense = true;
        }

        public void UnLockByLicense()
        {
            _isLockedByLicense = false;
        }

        private bool Navigate(NavigationToViewEnum navigationToViewMode)
        {
            // If the current module is Preview, a request for Preview is refused, but after
            // ResetNavigation the same request is accepted.
            if (_currentModule == navigationToViewMode && !_noneModeOn) return false;
            // Login passes even while locked, and None does not, so None is refused until the
            // manager is unlocked.
            if (_isLockedByLicense && navigationToViewMode != NavigationToViewEnum.Login) return false;

            // Entering Login locks again, so after the login screen every other module needs a new
            // UnLockByLicense.
            if (navigationToViewMode == NavigationToViewEnum.Login)
                LockByLicense();

            // None leaves the current and previous modules as they are and only sets the flag. For
            // example, with Preview current, None is accepted and published, and a following
            // request for Preview passes the repeat check.
            if (navigationToViewMode != NavigationToViewEnum.None)
            {
                _previousModule = _currentModule;
                _currentModule = navigationToViewMode;
                _noneModeOn = false;
            }
            else
            {
                _noneModeOn = true;
            }

            return true;
        }

        private void RaiseChangeModule(NavigationToViewEnum navigationToViewMode)
        {
            ChangeModule?.Invoke(navigationToViewMode);
        }

        public void NavigateToPreviousModule()
        {
            // Skips Navigate entirely: there is no lock or repeat check, the flag is left as it
            // is, and _previousModule does not change, so a second call publishes the same module
            // again.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Publish(_previousModule);
            _currentModule = _previousModule;
        }

        public void NavigateAfterDeleteFilter()
        {
            // Only these four modules fall back to Move; from any other module nothing happens.
            if (_currentModule == NavigationToViewEnum.DodgeBurn ||
                _currentModule == NavigationToViewEnum.SunRays ||
                _currentModule == NavigationToViewEnum.SetOrientation ||
                _currentModule == NavigationToViewEnum.PlaceCenter)
            {
                NavigateToModule(NavigationToViewEnum.Move);
            }
        }

        public void ExitBrushMode()
        {
            // The move to Move goes through NavigateToModule, so the license lock still applies.
            // Crop is not listed here, although IsInToolsMode counts it.
            switch (_currentModule)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.Clone:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Denoise:
                case NavigationToViewEnum.LuminosityMask:
                case NavigationToViewEnum.DodgeBurn:
                case NavigationToViewEnum.SunRays:
                case NavigationToViewEnum.SetOrientation:
                case NavigationToViewEnum.PlaceCenter:
                    NavigateToModule(NavigationToViewEnum.Move);
                    break;
            }
        }

        public NavigationToViewEnum GetCurrentModule()
        {
            return _currentModule;
        }

        public bool IsCurrentModule(NavigationToViewEnum neededModule)
        {
            return _currentModule == neededModule;
        }

        public NavigationToViewEnum GetPreviousModule()
        {
            return _previousModule;
        }

        public void SetFullscreenModeAurora(bool isFullscreen)
        {
            // Only stored; it neither navigates nor publishes anything.
            _isFullscreenMode = isFullscreen;
        }

        public bool IsFullscreenModeAurora()
        {
            return _isFullscreenMode;
        }

        public bool IsInToolsMode()
        {
            bool isInToolsMode = false;
            // The same set as ExitBrushMode except that Crop counts as a tool mode here and
            // Denoise does not.
            switch (_currentModule)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.Clone:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.LuminosityMask:
                case NavigationToViewEnum.DodgeBurn:
                case NavigationToViewEnum.SunRays:
                case NavigationToViewEnum.SetOrientation:
                case NavigationToViewEnum.PlaceCenter:
                    isInToolsMode = true;
                    break;
            }

            return isInToolsMode;
        }

        public bool IsOnboardingMode()
        {
            return _currentModule == NavigationToViewEnum.Onboarding;
        }
    }
}
