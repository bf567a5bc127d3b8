/*
 * Keeps a document's edit history as a list of steps ordered oldest to newest, plus a pointer to
 * the current one. Adding a step serializes the document state to a per-step file named from a new
 * GUID, deletes the steps and files after the current one, appends the new step and reports the
 * list to HistoryManager. Undo, redo and jumps move the pointer and hand the chosen step to
 * HistoryManager to restore the document. The list starts empty in the constructor and is seeded
 * by CreateHistory or CreateFirstStep; SaveHistoryStepStarted and SaveHistoryStepFinished bracket
 * saving.
 */
using MiplWrapper;
using Common.Core.DataModels.History;
using Common.Core.Exceptions;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Helpers.Files;

namespace Common.Core.Models.History
{
    public class HistoryService
    {
        public static readonly string FirstStepName = TranslatorExtension.Translate("Original Image");
        public readonly string LoadDocumentStepName = TranslatorExtension.Translate("Load document");

        /// <summary>
        /// Built lazily by CreateDefaultStep and then reused, so repeated CreateFirstStep calls add
        /// the same instance again.
        /// </summary>
        private HistoryStepInfo _defaultStepInfo;
        /// <summary>
        /// State serialized with doSave false waits here until the next saving CreateHistoryStep
        /// writes it; a second unsaved state replaces the first.
        /// </summary>
        private SerializedDocumentState _notSavedImageState;

        protected readonly IRenderManager _renderManager;
        protected readonly ILayersManager _layersManager;

        protected List<HistoryStepInfo> HistorySteps {
            get; set;
        }

        protected HistoryManager HistoryManager {
            get;
        }

        protected IImageDocument Document {
            get;
        }

        public HistoryStepInfo CurrentHistoryStep {
            get; private set;
        }

        public DictionaryNode DefaultStep {
            get; private set;
        }

        public virtual event Action SaveHistoryStepStarted;
        public virtual event Action SaveHistoryStepFinished;

        public HistoryService(HistoryManager historyManager, IImageDocument document, IRenderManager renderManager, ILayersManager layersManager)
        {
            HistoryManager = historyManager.OrThrowIfNull(nameof(historyManager));
            Document = document.OrThrowIfNull(nameof(document));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));

            Init();
        }

        public Task UndoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken) where T : IImageDocument
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);

            // IndexOf gives -1 when there is no current step, so undo then does nothing and a
            // completed task comes back.
            if (currentStepIndex > 0)
                return ToStepAsync(document, deserializeSpecific, HistorySteps[currentStepIndex - 1].Guid, cancellationToken);

            return Task.FromResult(false);
        }

        public bool GetCanUndo ()
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);
            if (currentStepIndex > 0)
                return true;
            return false;
        }

        public bool GetCanRedo ()
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);
            // With no current step the index is -1, so this reports true for any non-empty list;
            // with three steps, current index 1 gives true and index 2 gives false.
            if (currentStepIndex < (HistorySteps.Count - 1))
                return true;
            return false;
        }

        public Task RedoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken)  where T : IImageDocument
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);
            
            if (currentStepIndex < HistorySteps.Count - 1)
                return ToStepAsync(document, deserializeSpecific, HistorySteps[currentStepIndex + 1].Guid, cancellationToken);

            return Task.FromResult(false);
        }

        /// <summary>
        /// The lock covers the check, the navigation, the pointer change and the synchronous start
        /// of the restore; work the returned task does later runs outside it.
        /// </summary>
        private readonly object _syncRoot = new object();

        public virtual Task ToStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken) where T : IImageDocument
        {
            lock (_syncRoot)
            {
                // fileName is compared against step GUIDs; asking for the current step returns at
                // once without navigating.
                if (CurrentHistoryStep?.Guid == fileName)
                    return Task.FromResult(false);

                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);

                // An unknown GUID gives null, which SetHistoryStep ignores, so the restore then
                // runs with the unchanged current step.
                var step = HistorySteps.FirstOrDefault(x => x.Guid == fileName);

                SetHistoryStep(step);
                return HistoryManager.HistoryCurrentStepChanged(document, deserializeSpecific, CurrentHistoryStep, _renderManager, _layersManager, cancellationToken, true);
            }
        }

        /// <summary>
        /// Raises only the finished event, also for a null step; a step whose GUID equals one after
        /// the current step keeps its file when those steps are deleted.
        /// </summary>
        public virtual void AddExistingDBStep(HistoryStepInfo step, CancellationToken cancellationToken, string stepInfo = null)
        {
            if (step == null)
            {
                SaveHistoryStepFinished?.Invoke();
                return;
            }
            
            DeleteNextStepsAfterCurrent(step);

            HistorySteps.Add(step);
            SetHistoryStep(step);
            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep.Guid);

            SaveHistoryStepFinished?.Invoke();
        }

        /// <summary>
        /// A cancellation thrown by CreateHistoryStep leaves this method before the finished event
        /// is raised.
        /// </summary>
        public virtual void AddStep(string stepName, CancellationToken cancellationToken, string stepInfo = null, bool isActive = true)
        {
            SaveHistoryStepStarted?.Invoke();

            var step = CreateHistoryStep(stepName, stepInfo, Document, cancellationToken, doSave: true);
            if (step == null)
            {

                SaveHistoryStepFinished?.Invoke();
                return;
            }

            // Must run before Add so the new step lands right after the current one and the redo
            // branch is gone.
            DeleteNextStepsAfterCurrent(step);
            
            HistorySteps.Add(step);
            SetHistoryStep(step);
            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep.Guid);

            SaveHistoryStepFinished?.Invoke();
        }

        public virtual Task AddOriginalStepAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Appends to any steps already held rather than replacing them; an out-of-range
        /// currentStep falls back to the first step, so five steps with 7 or -1 select index 0.
        /// </summary>
        public void CreateHistory(List<HistoryStepInfo> steps, int currentStep)
        {
            HistorySteps.AddRange(steps);

            if (HistorySteps.Count == 0)
                return;

            if (currentStep >= 0 && currentStep < HistorySteps.Count)
                SetHistoryStep(HistorySteps[currentStep]);
            else
                SetHistoryStep(HistorySteps[0]);

            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep?.Guid);
        }

        protected virtual void SetHistoryStep(HistoryStepInfo currentStep)
        {
            if (currentStep != null)
                CurrentHistoryStep = currentStep;
        }

        public IEnumerable<IHistoryStepInfo> GetHistoryList()
        {
            // Deferred LINQ over the live list, newest first, so it reflects changes made before
            // it is enumerated.
            return HistorySteps.Cast<IHistoryStepInfo>().Reverse();
        }

        public int GetIndexOfCurrentHistoryStep()
        {
            return HistorySteps.IndexOf(CurrentHistoryStep);
        }

        public bool IsCheckPoint(int checkPoint)
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);

            return checkPoint == currentStepIndex;
        }

        /// <summary>
        /// Appends the default step whatever the list already holds and makes it current.
        /// </summary>
        public virtual HistoryStepInfo CreateFirstStep()
        {
            if (_defaultStepInfo == null)
                CreateDefaultStep();

            HistorySteps.Add(_defaultStepInfo);
            SetHistoryStep(_defaultStepInfo);
            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep.Guid);

            return _defaultStepInfo;
        }

        /// <summary>
        /// With steps A,B,C,D and B current, the files of C and D are deleted unless one carries
        /// the new step's GUID, and then both leave the list. With no current step the index is -1
        /// and every step is removed. File deletion errors are ignored.
        /// </summary>
        protected virtual void DeleteNextStepsAfterCurrent(HistoryStepInfo newStep)
        {
            var currentStepIndex = HistorySteps.IndexOf(CurrentHistoryStep);
            if (currentStepIndex + 1 >= HistorySteps.Count)
                return;

            for (var i = currentStepIndex + 1; i < HistorySteps.Count; i++)
                if (HistorySteps[i].Guid != newStep.Guid)
                    DeleteHistoryStep(Document.CacheManager.GetNameHistoryStepFile(HistorySteps[i].Guid));

            HistorySteps.RemoveRange(currentStepIndex + 1, HistorySteps.Count - currentStepIndex - 1);
        }

        /// <summary>
        /// The cancellation token is checked only once, before serializing; the step file path is
        /// null when the document has no cache manager.
        /// </summary>
        protected HistoryStepInfo CreateHistoryStep(string stepName, string stepInfo, IImageDocument document, CancellationToken cancellationToken, bool computeHash = false, bool doSave = true)
        {
            var guid = Guid.NewGuid().ToString();
            var serializer = new HistoryStepSerializer(_layersManager);
            cancellationToken.ThrowIfCancellationRequested();
            
            var serializedState = serializer.SerializeDocumentState(document, document.CacheManager?.GetNameHistoryStepFile(guid), computeHash);
            if (!doSave)
            {
                _notSavedImageState = serializedState;
            }
            else
            {
                // Any pending unsaved state is written first and cleared only if that save
                // succeeds; the new state's save result is not checked.
                if (NodeSerializer.TrySaveSerializedDocumentState(_notSavedImageState?.StateNode, _notSavedImageState?.PathToStateFile))
                    _notSavedImageState = null;

                NodeSerializer.TrySaveSerializedDocumentState(serializedState?.StateNode, serializedState?.PathToStateFile);
            }

            // serializedState is dereferenced from here on, so the serializer must return a state.
            var stateStringCropNode = serializedState.CropNode.ConvertNodeToString();
            
            var stateParserModel = new StateParserModel();
            var imageOrientation = stateParserModel.GetImageOrientation(serializedState.StateNode);
            var resLinksInfo = new ResourcesInfo(serializedState.OriginalFileName, serializedState.CachedFilesNames);

            return new HistoryStepInfo(guid, stepName, stepInfo ?? string.Empty, resLinksInfo, 
                stateStringCropNode, imageOrientation, serializedState.StepHash);
        }
        
        /// <summary>
        /// Serializes the document without a file and keeps the state node in memory as
        /// DefaultStep; the step has an empty crop and top-left orientation, and is marked
        /// original.
        /// </summary>
        public void CreateDefaultStep()
        {
            var serializer = new HistoryStepSerializer(_layersManager);
            var imageState = serializer.SerializeDocumentState(Document, null, false);
            DefaultStep = imageState.StateNode;
            var guid = Guid.NewGuid().ToString();
            
            _defaultStepInfo = new HistoryStepInfo(guid, FirstStepName, string.Empty, new ResourcesInfo(imageState.OriginalFileName, null), 
                string.Empty, ImageOrientationEnum.ORIENT_TOPLEFT, imageState.StepHash, isOriginal: true);
        }

        private void Init()
        {
            HistorySteps = new List<HistoryStepInfo>();
        }
        
        /// <summary>
        /// True when the file was deleted or was absent; any exception is swallowed and gives
        /// false.
        /// </summary>
        private bool DeleteHistoryStep(string pathToStep)
        {
            var deleted = false;

            try
            {
                if (File.Exists(pathToStep))
                    File.Delete(pathToStep);

                deleted = true;
            }
            catch (Exception)
            {
                // ignored
            }

            return deleted;
        }
    }
}
