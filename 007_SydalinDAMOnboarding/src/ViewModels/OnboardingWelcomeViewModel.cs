/*
 * Welcome screen: creates its view, binds it to itself and exposes translated texts plus a Get
 * Started command that advances the wizard.
 */
#region Usings

using System.Windows.Input;
using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Prism.Commands;

#endregion

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingWelcomeViewModel : OnboardingBaseViewModel
    {
        #region Fields

        private ICommand _getStarted;

        #endregion

        #region Properties

        /// <summary>
        /// Translated on every read rather than cached.
        /// </summary>
        public string Header => TranslatorExtension.Translate("Your personal everyday photo editor");

        public string Text => TranslatorExtension.Translate("Organize and enjoy your photos. Make them beautiful. Make them memorable. Make them mind-blowing. Sydalin has everything you need. And even more.");

        public string GetStartedButtonText => TranslatorExtension.Translate("Let's get started");

        public ICommand GetStarted => _getStarted ?? (_getStarted = new DelegateCommand(GetStartedExecute));

        #endregion

        public OnboardingWelcomeViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingWelcomeView();
            // Making this object the DataContext lets the view bind Header, Text,
            // GetStartedButtonText and GetStarted.
            _itemView.DataContext = this;
        }

        private void GetStartedExecute()
        {
            // Goes through the host callback, which moves to the next screen only if one exists.
            _itemsCallBack.Next();
        }
    }
}
