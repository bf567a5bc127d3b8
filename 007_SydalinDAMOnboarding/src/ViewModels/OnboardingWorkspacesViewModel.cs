/*
 * Workspaces screen: builds its view and serves as its binding source for the translated header
 * and body text.
 */
#region Usings

using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

#endregion

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingWorkspacesViewModel
        : OnboardingBaseViewModel
    {
        /// <summary>
        /// Translated on each read; nothing is cached here.
        /// </summary>
        public string Header => TranslatorExtension.Translate("Speed up your workflow with workspaces");

        public string Text => TranslatorExtension.Translate("Different types of photography need different tools. With workspaces, you have quick access to the filters that are most suitable for your type of photography. Pick what’s right for your image and style.");

        public OnboardingWorkspacesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            // Created once here and bound to this object before any navigation can show it.
            _itemView = new OnboardingWorkspacesView();
            _itemView.DataContext = this;
        }
    }
}
