/*
 * Supplies the export and share onboarding page, creating its view and binding it to itself so the
 * view reads the translated Theme, Header and Text.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingExportViewModel : OnboardingBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Theme is a label this page has in addition to the Header and Text that every page here
        /// shows.
        /// </summary>
        public string Theme
            => TranslatorExtension.Translate("EXPORT & SHARE");

        public string Header
            => TranslatorExtension.Translate("Make sure your photos get seen");

        public string Text
            => TranslatorExtension.Translate("Just click rightmost button to export or share your photos.");

        #endregion

        public OnboardingExportViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingExportView();
            _itemView.DataContext = this;
        }
    }
}
