/*
 * Links history state files, the UI and documents. It loads saved state, reports the step list and
 * current step to the UI, and moves a document to a chosen step. HistoryCurrentStepChanged asks
 * the document's cache manager for the step's state file and applies it through a new
 * SetHistoryStepDocumentModel. Only after that does it update the UI's current step and the flag
 * for a user change.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.DataModels.History;
using System;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using PListNet.Nodes;
using Unity;
using Common.Infrastructure.Extensions;

namespace Common.Core.Managers
{
    public class HistoryManager
    {
        private readonly IUIController _uiController;
        private readonly IHistoryStateLoader _historyStateLoader;
        
        [InjectionConstructor]
        public HistoryManager(IUIController uiController, IHistoryStateLoader historyStateLoader)
        {
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
        }
        
        public DictionaryNode GetHistoryStateRootNode(string pathToState)
        {
            return _historyStateLoader.Load(pathToState, false);
        }

        /// <summary>
        /// The UI receives the list first, then the current step, then the canUpdate flag.
        /// </summary>
        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list, string currentStepId, bool canUpdate = true)
        {
            _uiController.HistoryStepsChanged(list);
            _uiController.HistoryCurrentStepChanged(currentStepId);
            _uiController.HistoryUserChangedStep(canUpdate);
        }

        /// <summary>
        /// If applying the step throws or is cancelled, the UI calls below are skipped.
        /// ConfigureAwait(false) lets them run off the caller's context.
        /// </summary>
        internal async Task HistoryCurrentStepChanged<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
            HistoryStepInfo historyStep, IRenderManager renderManager, ILayersManager layersManager,
            CancellationToken cancellationToken, bool canUpdate = true) where T : IImageDocument
        {
            await ToStepAsync(document, deserializeSpecific, historyStep, renderManager, layersManager, cancellationToken)
                .ConfigureAwait(false);
            _uiController.HistoryCurrentStepChanged(historyStep.Guid);
            _uiController.HistoryUserChangedStep(canUpdate);
        }

        private Task<DocumentErrorsEnum> ToStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
            HistoryStepInfo historyStep, IRenderManager renderManager, ILayersManager layersManager,
            CancellationToken cancellationToken) where T : IImageDocument
        {
            // Cancellation is checked before the file name is resolved, so a cancelled request
            // does no work.
            cancellationToken.ThrowIfCancellationRequested();

            var pathToState = document.CacheManager.GetNameHistoryStepFile(historyStep.Guid);

            // A new strategy is built for each step change from the passed managers and this
            // instance's UI controller and loader.
            var setHistoryStepStrategy = new SetHistoryStepDocumentModel(
                _uiController, renderManager, layersManager, _historyStateLoader);

            return setHistoryStepStrategy.SetStepAsync(document, deserializeSpecific, pathToState, cancellationToken);
        }
    }
}
