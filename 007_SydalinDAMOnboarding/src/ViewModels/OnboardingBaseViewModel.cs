/*
 * Shared base for the onboarding page view models: it keeps the page's index, its view and the
 * callback it reports to, and exposes the view through View.
 */
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Sydalin.DAM.Onboarding.Interfaces;
using System.Windows;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingBaseViewModel : ObservableItem, IOnboardingItem
    {
        #region Private members

        protected int _itemIndex;
        /// <summary>
        /// Left null here; each derived constructor shown assigns it, and View returns whatever it
        /// holds.
        /// </summary>
        protected FrameworkElement _itemView;
        protected IOnboardingItemsCallBack _itemsCallBack;

        #endregion
        #region Public propeties

        public FrameworkElement View => _itemView;

        #endregion

        #region Constructor

        public OnboardingBaseViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex)
        {
            _itemsCallBack = itemsCallBack.OrThrowIfNull(nameof(itemsCallBack));
            _itemIndex = itemIndex;
        }

        #endregion

        #region IOnboardingItem implementation
        
        /// <summary>
        /// Empty by default; derived pages override only the hooks they need.
        /// </summary>
        public virtual void NavigateTo(int currentItemIndex)
        {
        }

        public virtual void NavigateFrom(int nextItemIndex)
        {
        }

        #endregion
    }
}
