/*
 * Drives the last onboarding page: a progress bar tracks folder loading until it reaches 100 or a
 * FinishImportFolder event arrives. The bar is then hidden and the Let's go button is shown, which
 * ends onboarding through the callback.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Common.Localizer.Helpers;
using System.Windows.Input;
using Prism.Commands;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Events.UIEvents;
using System;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLetsGoViewModel : OnboardingBaseViewModel
    {
        #region Properties

        private bool _letsGoVisible;
        private bool _progressBarVisible;

        private ICommand _letsGo;
        /// <summary>
        /// Created on first read and always enabled, since no can-execute check is given.
        /// </summary>
        public ICommand LetsGo => _letsGo ?? (_letsGo = new DelegateCommand(LetsGoExecute));

        public string LetsGoText
            => TranslatorExtension.Translate("Let's go");

        public string Header
            => TranslatorExtension.Translate("Make it WOW!");

        public string Text
            => TranslatorExtension.Translate("Sydalin is ready to help you make incredible images and organize your memories in an easy way.");

       
        private double _progressBarValue;
        public double ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                RaisePropertyChanged(nameof(ProgressBarValue));
                // ReadingProgress is computed from this value, so it is announced too to keep the
                // percentage text current.
                RaisePropertyChanged(nameof(ReadingProgress));

            }
        }

        public string ReadingProgress
        {
            get
            {
                // Drops the fraction: 42.7 shows as 42%.
                var progress = Math.Truncate(_progressBarValue);
                return progress.ToString() + "%";
            }
        }

        public bool LetsGoVisible
        {
            get
            {
                return _letsGoVisible;
            }
            set 
            {
                _letsGoVisible = value;
                RaisePropertyChanged(nameof(LetsGoVisible));
            }
        }

        public bool ProgressBarVisible 
        {
            get
            {
                return _progressBarVisible;
            }
            set 
            {
                _progressBarVisible = value;
                RaisePropertyChanged(nameof(ProgressBarVisible));
            }
        }

        #endregion

        public OnboardingLetsGoViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingLetsGoView();
            _itemView.DataContext = this;
            // Registers OnLoadProgressChange with the callback at construction, so progress
            // reports reach this page.
            _itemsCallBack.SetLoadProgressCallBack(OnLoadProgressChange);

            // Import completion arrives through the shared event aggregator, a second path to the
            // same end state as reaching 100 percent.
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator
                .GetEvent<Common.Infrastructure.Events.UIEvents.FinishImportFolder>()
                .Subscribe(OnImportFinished);

            // Starts with the bar shown and the button hidden until loading ends.
            ProgressBarVisible = true;
            LetsGoVisible = false;
        }

        void OnImportFinished()
        {
            ProgressBarVisible = false;
            LetsGoVisible = true;
        }

        void LetsGoExecute()
        {
            _itemsCallBack.FinishOnboarding();
        }

        private void OnLoadProgressChange(double progress)
        {
            // A value of 99.9 truncates to 99 and keeps the bar; 100 or more switches to the
            // button.
            ProgressBarValue = Math.Truncate(progress);

            if(Math.Truncate(progress) >= 100)
            {
                ProgressBarVisible = false;
                LetsGoVisible = true;
            }
        }
    }
}
