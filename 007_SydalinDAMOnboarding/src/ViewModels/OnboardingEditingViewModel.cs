/*
 * Supplies the onboarding page about editing tools: it builds its own view and makes itself the
 * view's DataContext, so the view binds to the translated Header and Text.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingEditingViewModel : OnboardingBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Translate runs again on every read; the result is not cached.
        /// </summary>
        public string Header
            => TranslatorExtension.Translate("Powerful Tools. Always within your reach");

        public string Text
            => TranslatorExtension.Translate("The Edit panel contains everything you need to make your photos shine. Quick & powerful AI based filters can do magic with your photos and achieve professional quality results, fast and easy.");

        #endregion

        public OnboardingEditingViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingEditingView();
            _itemView.DataContext = this;
        }
    }
}
