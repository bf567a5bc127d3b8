/*
 * Supplies the library onboarding page: it creates its view and sets itself as the view's
 * DataContext, giving the view translated Header and Text and no navigation behavior of its own.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLibraryViewModel : OnboardingBaseViewModel
    {
        #region Properties

        public string Header
            => TranslatorExtension.Translate("Access quickly. Manage easily");

        public string Text
            => TranslatorExtension.Translate("Easily browse, locate and manage your photos in the Library Panel. You can find all your pictures there. You will have quick access with our shortcuts.");

        #endregion

        public OnboardingLibraryViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            // The base View property returns this instance.
            _itemView = new OnboardingLibraryView();
            _itemView.DataContext = this;
        }
    }
}
