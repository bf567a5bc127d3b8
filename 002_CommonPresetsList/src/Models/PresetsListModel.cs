/*
 * Connects the presets panel to the open image document and to the application's event bus: it
 * picks which preset group is shown, builds item models for that group, applies a chosen preset to
 * the current layer, and keeps look previews in step with the document. Init subscribes to bus
 * events on the UI thread and forwards most of them as this model's own C# events. Preview work
 * shares _document, _previewSynchronization and one single-shot timer. For image previews, a load
 * event starts a two-stage timer chain: first a plain preview is shown, then a preview document is
 * built and published through DocumentLoaded. Group and preset file operations go through the
 * presets service and then raise GroupPresetChanged or PresetAdded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Prism.Events;
using Unity;

using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Settings;
using Common.Core.Models.Document;
using Common.Core.Models.Presets;

using Common.Files.Helpers;

using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;

using Common.Localizer.Helpers;

using Common.Plugin;

using Common.PresetsList.ViewModels;

using Common.Settings;

using TranslatorExtension = Common.Localizer.Helpers.TranslatorExtension;
using static Common.Core.Containers.AppStorages;
using IOContainer = Common.Infrastructure.ApplicationEnvironment.IOContainer;
using Common.PresetsList.Models.Interfaces;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Relies on _isPresetsPanelVisible and _currentView, which are set only by bus events, so most
    /// preview work does nothing until those events have arrived.
    /// </summary>
    public class PresetsListModel : IPresetsListModel
    {
        /// <summary>
        /// Presets service behind the group, preset, save, rename and preview-stop operations
        /// below.
        /// </summary>
        private readonly IPresetsService _presetsService;
        private readonly IPresetsManager _presetsManager;
        private readonly ILayersManager _layersManager;

        private readonly IProcessingSettings _processingSettings;
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Group whose presets are loaded now; zero or below means none has been chosen yet, and
        /// GetSelectedPresetGroup then falls back to the plugin preset or the saved setting.
        /// </summary>
        private int _idGroupSelected;

        /// <summary>
        /// Either the real document from NewDocumentCreated or a preview document built from an
        /// image preview; the two are told apart by _previewImageModel.IsGeneratePresetsForPreview.
        /// </summary>
        private IImageDocument _document;

        private OpenFileDialog _openFileDialog;

        /// <summary>
        /// Tracked from PresetsPanelVisibilityChanged; while false, preview cloning and refreshing
        /// are skipped.
        /// </summary>
        private bool _isPresetsPanelVisible;

        /// <summary>
        /// The one active preview synchronization object handed to item models; each replacement
        /// cancels the old one first.
        /// </summary>
        private PreviewSynchronization _previewSynchronization;
        /// <summary>
        /// Receives the cancelled object whenever _previewSynchronization is replaced or stopped.
        /// </summary>
        private PreviewSynchronization _previousPreviewSynchronization;

        /// <summary>
        /// Last view reported by NavigationToModuleEvent; it gates preset selection and
        /// image-preview generation.
        /// </summary>
        private NavigationToViewEnum _currentView;

        private bool _IsSubscribeOnLoadImage = false;

        /// <summary>
        /// Holds the preview bitmap, cancellation token, delays and preview document for the
        /// image-preview flow.
        /// </summary>
        private PreviewImageModel _previewImageModel;

        /// <summary>
        /// Single-shot timer that drives the two-stage image-preview chain; RestartPreviewTimer
        /// disposes it before creating a new one, so at most one step is pending.
        /// </summary>
        private System.Threading.Timer _timer;

        public IImageDocument ImageDocument
        {
            get { return _document; }
        }

        public BitmapSource PreviewImage
        {
            get { return _previewImageModel?.PreviewImage; }
        }

        #region Events

        /// <summary>
        /// Raised when the panel becomes visible outside the Preview view, so the listener
        /// refreshes previews normally.
        /// </summary>
        public event Action RequestPreviewUpdate;
        /// <summary>
        /// Raised when preset previews or document content change while the panel is visible.
        /// </summary>
        public event Action RequestPreviewForceUpdate;
        public event Action RequestPreviewForceUpdateWithoutUI;

        /// <summary>
        /// Carries a bitmap to show on every preset item before the look previews themselves are
        /// computed.
        /// </summary>
        public event Action<BitmapSource> PreviewUpdateWithoutRequestPreset;

        public event Action PresetAdded;
        public event Action<bool> HistoryStepChanged;

        /// <summary>
        /// Raised with the document that is about to be cleared from _document.
        /// </summary>
        public event Action<IImageDocument> DocumentUnloaded;
        /// <summary>
        /// Raised with the new document, or with a freshly built preview document; the argument can
        /// be null when a null document arrives.
        /// </summary>
        public event Action<IImageDocument> DocumentLoaded;

        public event Action<ILayer> CurrentLayerCanged;
        public event Action<ILayer> FiltersInLayerCanged;
        public event Action<FiltersAmountChangedParameters> FiltersAmountChanged;
        public event Action<PresetsGroupChangedParameters> GroupPresetChanged;

        #endregion

        /// <summary>
        /// Each dependency is checked for null before it is stored; processing settings are read
        /// once here and used to build the file dialog in Init.
        /// </summary>
        public PresetsListModel(ICacheManager cacheManager, IPresetsService presetsService, IPresetsManager presetsManager, ILayersManager layersManager)
        {
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
            _presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _cacheManager = cacheManager.OrThrowIfNull(nameof(cacheManager));

            // Read before Init because CreateLoadPresetPackDialog needs the supported preset pack
            // extensions.
            _processingSettings = AppSettings.ProcessingSettings;

            _previewImageModel = new PreviewImageModel(_presetsManager);

            // Init must run last: it subscribes handlers that use the fields assigned above.
            Init();
        }

        /// <summary>
        /// Prefers the group of the preset applied to the current layer; if there is no layer or
        /// the service has no preset with that Uuid, it falls back to GetSelectedPresetGroup.
        /// </summary>
        public int GetSelectedPresetGroupFromDocument()
        {
            ILayer layer = _document?.CurrentLayer;
            if (layer != null)
            {
                return _presetsService.GetPreset(layer.FiltersGroup.Uuid)?.IdGroup ?? GetSelectedPresetGroup();
            }
            return GetSelectedPresetGroup();
        }

        /// <summary>
        /// Resolution order: a group already chosen in this session, then the group of the plugin's
        /// preset, then the last group saved in common settings.
        /// </summary>
        public int GetSelectedPresetGroup()
        {
            // _idGroupSelected starts at zero, so the first call always goes past this check.
            if (_idGroupSelected > 0)
            {
                return _idGroupSelected;
            }

            if (TryGetPresetIfPluginMode(out IFiltersGroupDTO preset))
            {
                return preset.IdGroup;
            }

            return CommonSettings.Instance.GetLastSelectedGroupPresetId();
        }

        /// <summary>
        /// Loads the item models for a group and makes that group current; it returns null when the
        /// requested group, after fallback, is already selected, so callers must handle a null
        /// result.
        /// </summary>
        public IEnumerable<IPresetItemModel> CreateOrUpdateGroupPreset(int idGroup)
        {
            IEnumerable<IPresetItemModel> presetModels = null;
            GroupPreset groupPreset = _presetsService.GetGroups().FirstOrDefault(g => g.Id == idGroup);
            // An ID with no matching group is swapped for the application's default group ID.
            if (groupPreset == null)
            {
                idGroup = ApplicationHelper.Instance.AppInfo.DefaultPresetGroupId;
            }

            // For example, with group 3 selected, asking for 3 returns null, while asking for 5
            // builds the list for group 5.
            if (idGroup != _idGroupSelected)
            {
                presetModels = _presetsService.GetGroupPreset(idGroup).Select(dto => CreatePresetItemModel(dto)).ToList();
                // Must run before _idGroupSelected is updated:
                // CreateCopiesDocumentForPreviewPresets compares idGroup with the old selection,
                // and the difference (5 against 3) is what makes it clone the document for the new
                // items.
                ForceUpdatePreviewPresets(presetModels, idGroup);
                _idGroupSelected = idGroup;
            }

            return presetModels;
        }

        /// <summary>
        /// Applies the item's amount to the current layer as a preview only, by layer ID;
        /// UpdatePresetAmount is the committing counterpart.
        /// </summary>
        public void PreviewUpdateAmount(IPresetItemModel itemModel)
        {
            if (_document?.LayersService != null)
            {
                if (_document?.CurrentLayer != null)
                {
                    // Does nothing once the document's token is cancelled.
                    if (!_document.CancellationToken.IsCancellationRequested)
                    {
                        _document.LayersService.PreviewUpdateFiltersAmount(_document, _document.CurrentLayer.ID, itemModel.DTO.Amount);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the item's amount to the current layer and records partial amounts per preset on
        /// that layer.
        /// </summary>
        public void UpdatePresetAmount(IPresetItemModel itemModel)
        {
            if (_document?.LayersService != null)
            {
                if (_document?.CurrentLayer != null)
                {
                    if (!_document.CancellationToken.IsCancellationRequested)
                    {
                        _document.LayersService.SetCurrentFiltersAmount(_document, itemModel.DTO.Amount, _document.CancellationToken);

                        ILayer layer = _document.CurrentLayer;
                        // Amounts below 1 replace any earlier value stored under the preset Uuid.
                        // An amount of exactly 1 removes the stored value, so
                        // GetPresetAmountForLayer falls back to the layer's FiltersAmount. Amounts
                        // above 1 leave the dictionary untouched.
                        if (itemModel.DTO.Amount < 1)
                        {
                            if (layer.LayerPresetAmounts.ContainsKey(itemModel.DTO.Uuid))
                            {
                                layer.LayerPresetAmounts.Remove(itemModel.DTO.Uuid);
                            }
                            layer.LayerPresetAmounts.Add(itemModel.DTO.Uuid, itemModel.DTO.Amount);
                        }
                        else if (itemModel.DTO.Amount == 1 && layer.LayerPresetAmounts.ContainsKey(itemModel.DTO.Uuid))
                        {
                            // Dropping the entry makes full strength the default and keeps the
                            // dictionary from filling up with full-strength entries.
                            layer.LayerPresetAmounts.Remove(itemModel.DTO.Uuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the stored per-preset amount for the layer's current filters group, otherwise the
        /// layer's FiltersAmount, and defaults to 1 (100) when there is no layer.
        /// </summary>
        public int GetPresetAmountForLayer()
        {
            double amount = 1;

            ILayer layer = _document?.CurrentLayer;
            if (layer != null)
            {
                if (layer.LayerPresetAmounts.ContainsKey(layer.FiltersGroup.Uuid))
                {
                    amount = layer.LayerPresetAmounts[layer.FiltersGroup.Uuid];
                }
                else
                {
                    amount = layer.FiltersAmount;
                }
            }

            // Converts the fractional amount to a percentage, rounded as the look item rounds it.
            // For example, 0.75 gives 75 and 0.57 gives 57.
            return (int)Math.Round(amount * 100);
        }

        /// <summary>
        /// Returns a completed false task when nothing is applied; otherwise it returns the
        /// background task from SetSelectedPresetAsync.
        /// </summary>
        public Task PresetSelectedAsync(IFiltersGroupDTO selectedItem)
        {
            Task<bool> task = Task.FromResult(false);
            // In this view a selection is ignored completely, and no navigation happens either.
            if (_currentView == NavigationToViewEnum.WeatherEnhancer)
            {
                return task;
            }
            if (_currentView != NavigationToViewEnum.Preview && _currentView != NavigationToViewEnum.Preview)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            }

            try
            {
                if (selectedItem != null && _document != null)
                {
                    if (!_document.CancellationToken.IsCancellationRequested)
                    {
                        // Choosing the preset already applied to the current layer does nothing,
                        // so no duplicate history step is created.
                        if (!selectedItem.Uuid.Equals(_document?.CurrentLayer?.FiltersGroup?.Uuid))
                        {
                            task = SetSelectedPresetAsync(_document, _presetsService, _layersManager, selectedItem);
                        }
                    }
                }
            }
            catch (OperationCanceledException _)
            {
            }
            return task;
        }

        /// <summary>
        /// Every handler is marshalled to the UI thread, so the handlers here can touch fields and
        /// UI without extra locking.
        /// </summary>
        private void Init()
        {
            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;

            eventAggregator.GetEvent<NewDocumentCreated>()
                .Subscribe(OnNewDocumentChanged, ThreadOption.UIThread);

            eventAggregator.GetEvent<CurrentLayerChanged>()
                .Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<FiltersAmountChanged>()
                .Subscribe(OnFiltersAmountChanged, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<FiltersInLayerChanged>()
                .Subscribe(OnFiltersInLayerChanged, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<LoadNewGroup>()
                .Subscribe(OnLoadNewGroup, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<DocumentUnloaded>()
                .Subscribe(OnSelectedImageChanged, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<PresetsPreviewUpdated>()
                .Subscribe(OnPresetPreviewsUpdated, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<DocumentContentChangedEvent>()
                .Subscribe(OnDocumentContentChangedEvent, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<Common.Infrastructure.Events.ImagePreviewLoaded>()
                .Subscribe(OnImagePreviewLoaded, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<UserChangedStep>()
                .Subscribe(OnHistoryUserChangedStep, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<PresetsPanelVisibilityChanged>()
                .Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);

            // The dialog is built once and reused for each later load request.
            _openFileDialog = CreateLoadPresetPackDialog();

            // A preset file path placed in the application properties at startup is loaded right
            // away; OnLoadNewGroup clears the property so it is used only once.
            if (System.Windows.Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                OnLoadNewGroup();
            }
        }

        #region For preload image

        /// <summary>
        /// Runs only on a real change. Showing the panel starts the image-preview path in the
        /// Preview view and a normal refresh elsewhere. Hiding it cancels preview work.
        /// </summary>
        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            if (_isPresetsPanelVisible != isVisible)
            {
                _isPresetsPanelVisible = isVisible;
                if (isVisible)
                {
                    if (_currentView == NavigationToViewEnum.Preview)
                    {
                        RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview(_previewImageModel);
                    }
                    else
                    {
                        RequestPreviewUpdate?.Invoke();
                    }
                }
                else
                {
                    // Cancels the active synchronization and tells the service to stop preview
                    // generation while the panel is hidden.
                    StopUpdatePresetsPreview();
                }
            }
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            _currentView = view;
        }

        /// <summary>
        /// First stage of the image-preview chain: it cancels current preview work, stores the new
        /// preview image and, if the panel is shown, schedules the plain preview after
        /// PreviewWithoutPresetDelayMilliseconds.
        /// </summary>
        private void OnImagePreviewLoaded(ImagePreviewLoadedArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Only in image-preview mode; a real document uses the document-driven path instead.
            if (_previewImageModel.IsGeneratePresetsForPreview)
            {
                StopUpdatePresetsPreview();
                _previewImageModel.SetPreviewImage(args);
                if (_isPresetsPanelVisible)
                {
                    RestartPreviewTimer(_previewImageModel, _previewImageModel.PreviewWithoutPresetDelayMilliseconds, RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview);
                }
            }
        }

        /// <summary>
        /// Replaces any pending step with a new one-shot step that runs after tickDelay
        /// milliseconds; once the preview token is cancelled, no new step is scheduled.
        /// </summary>
        private void RestartPreviewTimer(PreviewImageModel previewImageModel, int tickDelay, Action<PreviewImageModel> timerTickCallback)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Disposing the old timer drops a step that has not yet fired, so rapid image changes
            // end in one chain for the newest image.
            if (_timer != null)
            {
                _timer.Dispose();
            }

            // The callback runs on a thread-pool thread, which is why the callbacks marshal UI
            // work through the dispatcher.
            _timer = new System.Threading.Timer(state => timerTickCallback.Invoke(previewImageModel));
            // Timeout.Infinite as the period makes the timer fire only once.
            _timer.Change(tickDelay, Timeout.Infinite);
        }

        /// <summary>
        /// Final stage of the chain: it builds a preview document from the preview image off the UI
        /// thread and then, on the UI thread, makes it the current document so that preset previews
        /// render against it.
        /// </summary>
        private void UpdatePreviewPresetsForImagePreview(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Checked again because the panel can be hidden or the mode changed during the delay.
            if (!previewImageModel.IsGeneratePresetsForPreview || !_isPresetsPanelVisible)
            {
                return;
            }

            if (_currentView == NavigationToViewEnum.Preview)
            {
                if (previewImageModel.PreviewMiplImage == null)
                {
                    return;
                }
                
                try
                {
                    // Runs on the timer thread; cancellation through the preview token throws
                    // OperationCanceledException, which is caught below and ends the chain.
                    PreviewImageDocument document = _presetsManager.CreatePreviewDocument(_cacheManager, previewImageModel.PreviewMiplImage,
                        previewImageModel.PreviewCancellationToken);

                    // Invoke blocks the timer thread until the UI thread has stored the document
                    // and raised DocumentLoaded.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        previewImageModel.SetPreviewImageDocument(document);
                        _document = document;

                        DocumentLoaded?.Invoke(document);
                    });
                }
                catch (OperationCanceledException _)
                {

                }
            }
        }

        /// <summary>
        /// Middle stage: on the UI thread it shows the unprocessed preview on every item and then
        /// schedules the document build after PreviewGenerateDelayMilliseconds.
        /// </summary>
        private void RaiseSetPreviewWithoutPresetAndUpdatePresetForPreview(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested 
                || !previewImageModel.IsGeneratePresetsForPreview
                || _currentView != NavigationToViewEnum.Preview)
            {
                return;
            }

            // Dispatcher.Invoke is needed here because this method runs as a timer callback.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                SetPreviewWithoutPreset(previewImageModel);
                RestartPreviewTimer(previewImageModel, previewImageModel.PreviewGenerateDelayMilliseconds, UpdatePreviewPresetsForImagePreview);
            });
        }

        /// <summary>
        /// Pushes the stored preview bitmap to listeners unless the token is cancelled, the model
        /// is not in image-preview mode, or there is no bitmap yet.
        /// </summary>
        private void SetPreviewWithoutPreset(PreviewImageModel previewImageModel)
        {
            if (previewImageModel.PreviewCancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (!previewImageModel.IsGeneratePresetsForPreview)
            {
                return;
            }
            BitmapSource imagePreview = previewImageModel.PreviewImage;

            if (imagePreview == null)
            {
                return;
            }

            OnPreviewUpdateWithoutRequestPreset(imagePreview);
        }
        #endregion

        /// <summary>
        /// Clearing the preview document first moves the model out of the image-preview path before
        /// the real document is published.
        /// </summary>
        private void OnNewDocumentChanged(IImageDocument document)
        {
            _previewImageModel.SetPreviewImageDocument(null);

            if (document?.ImageStorage?.ImageState != null && !_IsSubscribeOnLoadImage)
            {
                _IsSubscribeOnLoadImage = true;
            }
            _document = document;
            DocumentLoaded?.Invoke(document);
        }

        private void OnImageLoadStateChanged(ImageLoadState state)
        {
            if (state.IsValidInitialState && _previewImageModel.PreviewImageDocument == null)
            {
                RequestPreviewForceUpdateWithoutUI.Invoke();
            }
        }

        /// <summary>
        /// Unloads only a real document; in image-preview mode _document is a preview document and
        /// is kept.
        /// </summary>
        private void OnSelectedImageChanged()
        {
            if (_document != null)
            {
                // Listeners get the document before it is cleared, so they can still detach from
                // it.
                if (!_previewImageModel.IsGeneratePresetsForPreview)
                {
                    DocumentUnloaded?.Invoke(_document);
                    _document = null;
                    StopUpdatePresetsPreview();
                }
            }
        }

        /// <summary>
        /// Takes the startup path from the application properties if one is there; otherwise it
        /// asks the user with the reusable open-file dialog. A cancelled dialog does nothing.
        /// </summary>
        private void OnLoadNewGroup()
        {
            if (System.Windows.Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                string path = System.Windows.Application.Current.Properties["PresetsFilePathArgName"].ToString();
                // Cleared before loading so a second request opens the dialog instead of reloading
                // the same file.
                System.Windows.Application.Current.Properties["PresetsFilePathArgName"] = null;
                AddNewGroup(path);
            }
            else
            {
                if (_openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    AddNewGroup(_openFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Adds a preset group from a file; when the service field is null, the storage is resolved
        /// from the IO container instead.
        /// </summary>
        public void AddNewGroup(string filePath)
        {
            AddPresetGroupResult addPresetGroupResult;
            if (_presetsService == null)
            {
                IPresetsStorage storage = IOContainer.Instance.Resolve<IPresetsStorage>();
                addPresetGroupResult = storage.AddNewGroup(filePath);
            }
            else
            {
                addPresetGroupResult = _presetsService.AddNewGroup(filePath);
            }
            // A None result raises no events; any other result sends the new group ID, the result,
            // the refreshed group list and the file path.
            if (addPresetGroupResult.AddPresetsResult != AddPresetsResultEnum.None)
            {
                PresetsGroupChangedParameters parameters = new PresetsGroupChangedParameters(addPresetGroupResult.GroupID, addPresetGroupResult.AddPresetsResult, GetGroups(), filePath);
                RaiseGroupPresetChanged(parameters);
                PresetAdded?.Invoke();
            }
        }

        /// <summary>
        /// Returns false only on access denial; other exceptions from the copy propagate to the
        /// caller.
        /// </summary>
        public bool CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            try
            {
                _presetsService.CopyPreset(preset, newPlacePath);
            }
            catch (UnauthorizedAccessException _)
            {
                return false;
            }

            return true;
        }

        public void DeleteCustomPreset(IFiltersGroupDTO preset)
        {
            _presetsService.DeletePreset(preset);
        }

        /// <summary>
        /// Deletes the group and announces the group that should now be shown; _idGroupSelected
        /// itself is not changed here.
        /// </summary>
        public void DeleteCustomPresetsGroup(GroupPreset group)
        {
            _presetsService.DeleteGroup(group);

            // If the deleted group was the selected one, listeners are pointed to the default
            // group; otherwise the current selection stays.
            PresetsGroupChangedParameters parameters = new PresetsGroupChangedParameters(
                group.Id == _idGroupSelected ? ApplicationHelper.Instance.AppInfo.DefaultPresetGroupId : _idGroupSelected,
                AddPresetsResultEnum.None,
                GetGroups(),
                string.Empty);
            RaiseGroupPresetChanged(parameters);
        }

        /// <summary>
        /// Falls back to the raw name when the service has no display name for it.
        /// </summary>
        public string GetGroupDisplayName(string name)
        {
            return _presetsService.GetGroupDisplayName(name) ?? name;
        }

        #region OnEvents
        private void OnHistoryUserChangedStep(bool canUpdate)
        {
            HistoryStepChanged?.Invoke(canUpdate);
        }

        private void OnFiltersInLayerChanged(ILayer layer)
        {
            FiltersInLayerCanged?.Invoke(layer);
        }

        private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters)
        {
            FiltersAmountChanged?.Invoke(parameters);
        }

        /// <summary>
        /// Saves the current document state as a preset. For groups with ID 1 or 2 it returns a
        /// positioned item model for the open list; for any other group it raises PresetAdded and
        /// returns null.
        /// </summary>
        public IPresetItemModel CreatePreset(string presetName, bool isSaveDcp, IEnumerable<IPresetItemModel> presetModels)
        {
            if (_document != null)
            {
                IFiltersGroupDTO preset = _presetsService.SavePreset(_document, presetName, isSaveDcp);

                // For other groups the new preset does not join the visible list, so listeners
                // reload instead.
                if (_idGroupSelected != 2 && _idGroupSelected != 1)
                {
                    PresetAdded?.Invoke();
                    return null;
                }
                int groupId = _idGroupSelected == 1 ? _idGroupSelected : 2;

                // Reached only for groups 1 and 2, so groupId always equals _idGroupSelected here.
                IPresetItemModel itemModel = CreatePresetItemModel(preset);
                itemModel.Position = _presetsService.GetPresetPositionInGroup(preset.Uuid, groupId);
                // Passing the current group means the document is cloned only if the presets
                // manager reports a clone is needed.
                CreateCopiesDocumentForPreviewPresets(presetModels, _idGroupSelected);
                if (_isPresetsPanelVisible)
                {
                    itemModel.UpdateDocument(_previewSynchronization, _document);
                }

                return itemModel;
            }
            return null;
        }

        /// <summary>
        /// Ignores layer changes from documents other than the current one.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer layer)
        {
            if (_document?.Layers?.Contains(layer) == true)
            {
                CurrentLayerCanged?.Invoke(layer);
            }
        }

        /// <summary>
        /// Refreshes are requested only while the panel is visible, which avoids hidden work.
        /// </summary>
        private void OnPresetPreviewsUpdated()
        {
            if (_isPresetsPanelVisible)
            {
                RequestPreviewForceUpdate?.Invoke();
            }
        }

        private void OnDocumentContentChangedEvent()
        {
            if (_isPresetsPanelVisible)
            {
                RequestPreviewForceUpdate?.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// Null images are dropped so listeners always receive a bitmap.
        /// </summary>
        private void OnPreviewUpdateWithoutRequestPreset(BitmapSource image)
        {
            if (image != null)
            {
                PreviewUpdateWithoutRequestPreset?.Invoke(image);
            }
        }

        private void RaiseGroupPresetChanged(PresetsGroupChangedParameters parameters)
        {
            GroupPresetChanged?.Invoke(parameters);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _presetsService.GetGroups();
        }

        /// <summary>
        /// Only in plugin mode with a non-empty preset Uuid; it returns false when the service does
        /// not know that Uuid.
        /// </summary>
        public bool TryGetPresetIfPluginMode(out IFiltersGroupDTO preset)
        {
            if (PluginManager.Instance.IsPluginMode && !string.IsNullOrEmpty(PluginManager.Instance.PresetUuid))
            {
                preset = _presetsService.GetPreset(PluginManager.Instance.PresetUuid);
            }
            else
            {
                preset = null;
            }

            return preset != null;
        }

        /// <summary>
        /// Static, so the background work uses only the passed references and not later field
        /// changes such as a replaced _document.
        /// </summary>
        private static Task<bool> SetSelectedPresetAsync(IImageDocument document, IPresetsService presetsService, ILayersManager layersManager,
            IFiltersGroupDTO selectedItem)
        {
            // Works on a clone of the selected item rather than the item itself while it is
            // applied in the background.
            IFiltersGroupDTO clonePreset = selectedItem.Clone();

            // Runs on the thread pool and records a history step named after the preset; the
            // result is true whenever the work completes without throwing.
            return Task.Run(() =>
            {
                string historyStepDescription = GetHistoryStepDescription(clonePreset);
                presetsService.SetPreset(document, layersManager, clonePreset, document.HistoryService, historyStepDescription);
                return true;
            });
        }

        public void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite)
        {
            _presetsService.UpdatePresetFavorite(dto.Uuid, isFavorite);
        }

        public void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList)
        {
            UpdatePreviewPresets(presetsModelList, _idGroupSelected);
        }

        public void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList)
        {
            ForceUpdatePreviewPresets(presetsModelList, _idGroupSelected);
        }

        /// <summary>
        /// Pushes one bitmap to each item; null image or list does nothing.
        /// </summary>
        public void UpdatePreviewWithoutRequestPreset(BitmapSource image, IEnumerable<IPresetItemModel> presetModels)
        {
            if (image != null && presetModels != null)
            {
                presetModels.ToList().ForEach(model => model.ForceUpdatedPreview(image));
            }
        }

        /// <summary>
        /// Starts an elevated copy of the executable, then closes this instance; a failed launch is
        /// only logged, and the close still runs.
        /// </summary>
        public void RestartAppWithAdminRights()
        {
            Elevate();
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        /// <summary>
        /// Returns null if there is no current layer or the user changed the applied preset, so no
        /// item is highlighted as matching.
        /// </summary>
        public PresetItemViewModel GetPresetForCurrentLayer(IEnumerable<PresetItemViewModel> presetItems)
        {
            ILayer layer = _document?.CurrentLayer;
            if (layer == null)
            {
                return null;
            }

            if (layer.IsPresetChanged)
            {
                return null;
            }
            return GetItemModelByDTO(presetItems, layer.FiltersGroup.Uuid);
        }

        /// <summary>
        /// Uses the clone path if it produced a synchronization; otherwise, when the panel is shown
        /// and a document exists, it starts a new synchronization and asks each item for a lighter
        /// preview refresh.
        /// </summary>
        private void UpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList, int idGroup)
        {
            PreviewSynchronization newPreviewSynchronization = CreateCopiesDocumentForPreviewPresets(presetsModelList, idGroup);
            // A null result means no cloning happened, for instance because the group did not
            // change and no clone was needed.
            if (newPreviewSynchronization == null && _isPresetsPanelVisible && _document != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                newPreviewSynchronization = CreatePreviewSynchronization();
                presetsModelList.ToList().ForEach(model => model.UpdatePreviewPreset(newPreviewSynchronization));
            }
        }

        /// <summary>
        /// Same flow as UpdatePreviewPresets, but it cancels running preview work first and
        /// reattaches each item to the document instead of only refreshing its preview.
        /// </summary>
        private void ForceUpdatePreviewPresets(IEnumerable<IPresetItemModel> presetsModelList, int idGroup)
        {
            StopUpdatePresetsPreview();
            PreviewSynchronization newPreviewSynchronization = CreateCopiesDocumentForPreviewPresets(presetsModelList, idGroup);
            if (newPreviewSynchronization == null && _isPresetsPanelVisible && _document != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                newPreviewSynchronization = CreatePreviewSynchronization();
                presetsModelList.ToList().ForEach(model => model.UpdateDocument(newPreviewSynchronization, _document));
            }
        }

        /// <summary>
        /// Clones the document for preview rendering when the presets manager asks for it or the
        /// group is changing, and returns the new synchronization; it returns null when nothing is
        /// cloned.
        /// </summary>
        private PreviewSynchronization CreateCopiesDocumentForPreviewPresets(IEnumerable<IPresetItemModel> presetModels, int idGroup)
        {
            PreviewSynchronization previewSynchronization = null;

            if (presetModels.Any() && _isPresetsPanelVisible)
            {
                // For example, switching from group 3 to 5 always clones, while refreshing group 3
                // clones only when GetNeedCloneDocument is true.
                if (_presetsManager.GetNeedCloneDocument(_document) || idGroup != _idGroupSelected)
                {
                    // Items are detached first so none renders against the old document while it
                    // is being cloned.
                    presetModels?.ToList().ForEach(m => m.UpdateDocument(null, null));
                    if (_document != null)
                    {
                        if (_document.CancellationToken.IsCancellationRequested)
                        {
                            return previewSynchronization;
                        }

                        previewSynchronization = CreatePreviewSynchronization();
                        _presetsManager.CloneDocuments(_document, _document.CancellationToken);
                        presetModels?.ToList().ForEach(m => m.UpdateDocument(previewSynchronization, _document));
                    }
                }
            }

            return previewSynchronization;
        }

        /// <summary>
        /// Cancels the active synchronization and then stops service-side preview generation; it is
        /// safe to call when nothing is running.
        /// </summary>
        private void StopUpdatePresetsPreview()
        {
            if (_previewSynchronization != null)
            {
                _previewSynchronization.CancelObject();
                _previousPreviewSynchronization = _previewSynchronization;
                _previewSynchronization = null;
            }
            _presetsService.StopUpdatePresetPreview();
        }

        /// <summary>
        /// Cancels any active synchronization before creating its replacement, so only the newest
        /// one drives item previews.
        /// </summary>
        private PreviewSynchronization CreatePreviewSynchronization()
        {
            if (_previewSynchronization != null)
            {
                _previewSynchronization.CancelObject();
                _previousPreviewSynchronization = _previewSynchronization;
                _previewSynchronization = null;
            }

            _previewSynchronization = new PreviewSynchronization();

            return _previewSynchronization;
        }

        public IPresetsService GetPresetService()
        {
            return _presetsService;
        }

        /// <summary>
        /// Saves the preset again from the current document and returns a fresh item positioned in
        /// the selected group; it returns null when there is no document or the panel is hidden.
        /// </summary>
        public IPresetItemModel UpdatePreset(string name)
        {
            if (_document != null && _isPresetsPanelVisible)
            {
                IFiltersGroupDTO preset = _presetsService.SavePreset(_document, name, true);

                IPresetItemModel presetItemModel = CreatePresetItemModel(preset);
                presetItemModel.Position = _presetsService.GetPresetPositionInGroup(preset.Uuid, _idGroupSelected);
                presetItemModel.UpdateDocument(_previewSynchronization, _document);

                return presetItemModel;
            }

            return null;
        }

        /// <summary>
        /// Renames the preset file, or its package folder for composite presets, then updates the
        /// DTO and reloads it from the new path; it returns false only on access denial.
        /// </summary>
        public bool RenamePreset(IPresetItemModel itemModel, string newName)
        {
            try
            {
                string presetExtension = AppSettings.GetPresetExtension(true);
                if (itemModel.DTO.IsCompositePreset)
                {
                    // Example: for a file at D\Old<ext>\S\F, oldDirPath is D\Old<ext>,
                    // presetDirPath is D, and newDirPath becomes D\New<ext>.
                    string presetDirPath = Path.GetFullPath(Path.Combine(itemModel.DTO.PresetFilePath, @"..\..\.."));
                    string oldDirPath = Path.GetFullPath(Path.Combine(itemModel.DTO.PresetFilePath, @"..\.."));
                    string newDirPath = presetDirPath + @"\" + newName + presetExtension;
                    // Renaming to the same name leaves the files and DTO untouched.
                    if (Equals(oldDirPath, newDirPath))
                    {
                        return true;
                    }
                    Directory.Move(oldDirPath, newDirPath);
                    // Rewrites the path prefix so the DTO points inside the moved folder.
                    itemModel.DTO.PresetFilePath = itemModel.DTO.PresetFilePath.Replace(oldDirPath, newDirPath);
                }
                else
                {
                    string oldPath = itemModel.DTO.PresetFilePath;
                    // A plain preset keeps its folder and gets the new name plus the configured
                    // preset extension.
                    string newPath = Path.GetDirectoryName(itemModel.DTO.PresetFilePath) + @"\" + newName + presetExtension;
                    File.Move(oldPath, newPath);
                    itemModel.DTO.PresetFilePath = newPath;
                }

                // Set before reloading so the DTO carries the new name even if the service returns
                // no updated preset.
                itemModel.DTO.Name = newName;
                IFiltersGroupDTO presetDto = _presetsService.UpdatePresetFromFile(itemModel.DTO.PresetFilePath, newName, _idGroupSelected);
                if (presetDto != null)
                {
                    itemModel.UpdateFiltersGroup(presetDto);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds an adjustment layer after the current one so another preset can be stacked on top;
        /// it does nothing without a layers service or after cancellation.
        /// </summary>
        public void OverlayPreset()
        {
            if (_document?.LayersService != null)
            {
                if (_document.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                _document?.LayersService.AddAdjustmentLayerAfterCurrent(_document, _document.CancellationToken);
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a different item model type.
        /// </summary>
        protected virtual IPresetItemModel CreatePresetItemModel(IFiltersGroupDTO dto)
        {
            return new PresetItemModel(_presetsService, dto);
        }

        private PresetItemViewModel GetItemModelByDTO(IEnumerable<PresetItemViewModel> presetModels, string uuid)
        {
            return presetModels?.FirstOrDefault(item => item.Model.DTO.Uuid.Equals(uuid));
        }

        /// <summary>
        /// With more than one supported pack extension, for example two, it builds a
        /// multi-extension filter dialog; otherwise it uses the single group-file extension.
        /// </summary>
        private OpenFileDialog CreateLoadPresetPackDialog()
        {
            if (_processingSettings.SupportedPresetPackExtentsions.Count > 1)
            {
                string filter = FileDialogHelper.GetMultiExtensionsFilter(string.Empty, _processingSettings.SupportedPresetPackExtentsions);
                return FileDialogHelper.CreateMultiOpenFileDialog(filter);
            }
            return FileDialogHelper.CreateGroupPresetOpenFileDialog(_processingSettings.PresetGroupFileExtension);
        }

        /// <summary>
        /// The runas verb with shell execution asks the operating system to start the executable
        /// with elevated rights; any launch exception is only logged as a warning.
        /// </summary>
        private static void Elevate()
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.UseShellExecute = true;
            info.WorkingDirectory = Environment.CurrentDirectory;
            info.FileName = System.Windows.Forms.Application.ExecutablePath;
            info.Verb = "runas";
            try
            {
                Process.Start(info);
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        /// <summary>
        /// Chooses one of two translated templates based on an application flag and puts the preset
        /// name into its {0} placeholder.
        /// </summary>
        private static string GetHistoryStepDescription(IFiltersGroupDTO preset)
        {
            string translateHeConstField = ApplicationHelper.Instance.IsAurora ? TranslatorExtension.Translate("Aurora HDR Look {0}: Activated") : TranslatorExtension.Translate("Sydalin Look {0}: Activated");
            return string.Format(translateHeConstField, preset.Name);
        }
    }
}
