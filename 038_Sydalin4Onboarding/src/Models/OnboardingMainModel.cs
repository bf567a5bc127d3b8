/*
 * Wraps the DAM new-catalog command so a caller can try switching to a catalog path and get a
 * success flag instead of an exception.
 */
using System;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;

namespace Sydalin4.Onboarding.Models
{
    public class OnboardingMainModel
    {
        private readonly IDAMCommandMediatorContainer _damMediatorContainer;

        public OnboardingMainModel()
        {
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        }

        public bool TrySetNewCatalogPath(string catalogFullPath)
        {
            try
            {
                _damMediatorContainer.DamFilesCommands.NewCatalog.Execute(catalogFullPath);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning and reported as false, so the caller
                // decides how to tell the user.
                Log.Warning(ex);
                return false;
            }
        }
    }
}
