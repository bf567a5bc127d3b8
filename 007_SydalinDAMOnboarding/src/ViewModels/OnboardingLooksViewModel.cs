/*
 * Supplies the looks onboarding page, creating its view and binding it to itself; beyond the
 * translated Header and Text it adds nothing to the base class.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLooksViewModel : OnboardingBaseViewModel
    {
        #region Properties

        public string Header
            => TranslatorExtension.Translate("Do more with a single click");

        public string Text
            => TranslatorExtension.Translate("Access the Looks Panel to see dozens of quick and beautiful looks, developed in partnership with famous photographers.");
        #endregion

        public OnboardingLooksViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            // Assigning _itemView here is what the base View property returns.
            _itemView = new OnboardingLooksView();
            _itemView.DataContext = this;
        }
    }
}
