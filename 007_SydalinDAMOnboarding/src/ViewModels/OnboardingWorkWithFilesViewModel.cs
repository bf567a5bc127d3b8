/*
 * Sync screen: a view model supplying translated header and body text to its own view, with no
 * commands.
 */
#region Usings

using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

#endregion

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingWorkWithFilesViewModel
        : OnboardingBaseViewModel
    {
        public string Header => TranslatorExtension.Translate("Sydalin & your disk are in full sync");

        public string Text => TranslatorExtension.Translate("Forget importing. All changes to your disk will stay in sync with Sydalin. And vice versa. Sydalin keeps things simple, fast and seamless.");

        public OnboardingWorkWithFilesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingWorkWithFilesView();
            // The view binds Header and Text through this DataContext; the view and callback
            // fields come from the base class.
            _itemView.DataContext = this;
        }
    }
}
