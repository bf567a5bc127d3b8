/*
 * Lets onboarding screens drive their host: step forward or back, hand over folders and a catalog
 * path, register a progress listener, finish onboarding and report analytics events.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.ViewModels;

#endregion

namespace Sydalin.DAM.Onboarding.Interfaces
{
    public interface IOnboardingItemsCallBack
    {
        void Next();

        void Back();

        void LoadFolders(List<ImageFolderModel> folders);

        void SetLoadProgressCallBack(Action<double> progressCallBack);

        void SetNewCatalogPath(string path);

        void FinishOnboarding();

        Task SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent);
    }
}
