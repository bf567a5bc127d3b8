/*
 * Navigation contract that sets the first view, shows a trial view with an async bool result,
 * closes, and adjusts panels when the module changes. Its two events pass the new view or the new
 * left panel view model as object.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface INavigationModel
    {
        void SetFirstActivatedView();
        Task<bool> ShowTrialViewAsync();
        void SetLoadAfterOnboardingState(bool state);
        void Close();
        void ChangePanelVisibilityOnModuleChanged();
        
        event System.Action<object> CurrentViewChanged;
        event System.Action<object> CurrentLeftPanelViewModelChanged;
    }
}
