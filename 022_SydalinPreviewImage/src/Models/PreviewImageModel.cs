/*
 * Keeps the preview of the selected DAM image current and hands it to the view through
 * SingleImagePreviewUpdated. Selection changes arrive through the event aggregator. In the Gallery
 * module, a selection change resets the image state and either shows a preview carried by the
 * event or calls RequestPreview, which shows the best memory-cached preview at once and lets the
 * prediction service deliver better ones to OnSingleImagePreviewUpdated. Every selection change
 * also schedules a small Mipl preview load that cancels the previous one and publishes its result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Common.Native.Models;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Extensions;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Core.Storages;
using MiplWrapper;
using Prism.Events;
using Common.Core.Interfaces.ImageView;

namespace Sydalin.PreviewImage.Models
{
  public class PreviewImageModel
  {
    private readonly ITaskManager _taskManager;
    private readonly IRenderManager _renderManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly DAMStorage _storage;
    private readonly IPreviewManager _previewManager;
    private readonly PreviewPredictionService _previewPredictionService;
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Guid of the image last handed to the prediction service; together with
    /// _currentArgs.StateHash, it lets RequestPreview skip a repeat request for the same image and
    /// state.
    /// </summary>
    private string _previewRequestedGuid;

    public IDAMImageModel SelectedModel { get; private set; }

    /// <summary>
    /// These are public delegate fields, not events, so assigning with = replaces any handler set
    /// earlier.
    /// </summary>
    public Action<BitmapFrame, System.Drawing.Size> SingleImagePreviewUpdated;

    public Action SelectedImageModelChanged;

    /// <summary>
    /// Must be set before LoadModel runs, because LoadModel invokes it without a null check.
    /// </summary>
    public Func<System.Windows.Size> GetSizeView;

    /// <summary>
    /// Data of the preview shown now; the color-context callback compares it by reference to tell
    /// whether a newer preview has replaced the one it converted.
    /// </summary>
    private IImagePreviewDataModel _currentArgs;

    public BitmapFrame CurrentPreview { get; private set; }

    public PreviewImageModel(IPreviewManager previewManager, IRenderManager renderManager, ITaskManager taskManager, PreviewPredictionService previewPredictionService, DAMStorage storage)
    {
      _storage = storage;
      _previewManager = previewManager.OrThrowIfNull(nameof(previewManager));
      _previewPredictionService = previewPredictionService.OrThrowIfNull(nameof(previewPredictionService));
      _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
      _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));
      SelectedModel = _storage.SelectedModel;

      _eventAggregator = EventContainer.EventInstance.EventAggregator;
      _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);
    }

    public void RequestPreview()
    {
      if (SelectedModel != null)
      {
        // Requests again when the image differs or its edit-state hash differs from the shown
        // preview's; for example, the same guid after a crop has a new hash, so a new request is
        // made.
        if (SelectedModel.Guid != _previewRequestedGuid ||
            SelectedModel.CurrentState?.Hash != _currentArgs?.StateHash)
        {
          var memoryPreview = _previewManager.GetEqualOrLesserPreviewFromMemoryCache(SelectedModel, PreviewSizeEnum.Max);
          // memoryPreview may be null; UpdatePreview then clears the preview and falls back to the
          // model's own size.
          UpdatePreview(memoryPreview);
          _previewPredictionService.GetPreviewsWithPrediction(SelectedModel, memoryPreview, OnSingleImagePreviewUpdated);
          // Recorded after the request, so a second call for the same image and state does
          // nothing.
          _previewRequestedGuid = SelectedModel.Guid;
        }
      }
    }

    public void LoadModel()
    {
      System.Drawing.Size imageSize = GetImageSize(SelectedModel);
      System.Windows.Size viewSize = GetSizeView.Invoke();

      // A fresh FlipRotateInfo resets the image state to no flip or rotation.
      FlipRotateInfo currentState = new FlipRotateInfo();

      _renderManager.ImageState.UpdateImageState(imageSize, viewSize, true, currentState);
    }

    private void OnSelectedImageModelChanged(SelectedImageChangedParameters imageChangedParameters)
    {
      // A null parameter clears the selection, and GetImageSize then yields Size.Empty.
      SelectedModel = imageChangedParameters?.SelectedModel;

      // Outside the Gallery, only the selection and the Mipl request are updated; the preview
      // itself is not reloaded.
      if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery))
      {
        LoadModel();
        if (imageChangedParameters?.CurrentPreview != null)
        {
          // A preview carried by the event is shown as is, without updating _currentArgs or
          // _previewRequestedGuid, so a later RequestPreview will still ask the prediction
          // service.
          CurrentPreview = imageChangedParameters?.CurrentPreview;
          System.Drawing.Size imageSize = GetImageSize(SelectedModel);
          SingleImagePreviewUpdated?.Invoke(CurrentPreview, imageSize);
        }
        else
        {
          RequestPreview();
        }

        SelectedImageModelChanged?.Invoke();
      }

      // Runs for every selection change, whatever module is current.
      RequestMiplImagePreview();
    }

    private void OnSingleImagePreviewUpdated(IImagePreviewDataModel args)
    {
      var preview = args.Preview.GetData();

      if (preview == null)
      {
        return;
      }

      // ColorContexts is read only on the thread that owns the frame. A profile that differs from
      // the monitor's is converted through the task manager and returns via OnUpdateColorContext,
      // unless another preview has replaced this one meanwhile.
      if (preview.CheckAccess())
      {
        if (preview.ColorContexts?.FirstOrDefault() != MonitorInfo.ColorContext)
        {
          var previewManager = _previewManager;
          _taskManager.Schedule(() => previewManager.UpdateColorContext(preview, converted =>
          {
            if (_currentArgs == args)
            {
              OnUpdateColorContext(converted);
            }
          }), PriorityEnum.HighestPriority, SubPriorityEnum.LowPriority);
        }
      }

      // Previews for an image that is no longer selected are dropped; if args is rejected here,
      // _currentArgs never equals it, so a pending color-context conversion for it is discarded.
      if (SelectedModel?.Guid == args.ImageGuid)
      {
        // A preview is accepted when nothing is shown, when it is larger (such as a Max preview
        // after a smaller cached one), or when it belongs to another edit state; a smaller preview
        // of the same state never replaces a larger one.
        if (_currentArgs == null ||
            _currentArgs?.PreviewSize < args.PreviewSize ||
            _currentArgs?.StateHash != args.StateHash)
        {
          UpdatePreview(args);
        }
      }
    }

    private void UpdatePreview(IImagePreviewDataModel previewDataModel)
    {
      _currentArgs = previewDataModel;
      CurrentPreview = previewDataModel?.Preview.GetData();
      System.Drawing.Size imageSize = previewDataModel?.CurrentImageSize ?? System.Drawing.Size.Empty;
      // The size carried by the preview data wins; Size.Empty falls back to the crop size, or else
      // the full dimensions of the selected model.
      System.Drawing.Size imagePixelSize = imageSize == System.Drawing.Size.Empty ? GetImageSize(SelectedModel) : imageSize;

      // The image state is reset only when the pixel size changes, so swapping between previews of
      // the same size keeps the current zoom and pan.
      if (imagePixelSize != _renderManager.ImageState.ImageStateInfo.ImagePixelSize)
      {
        _renderManager.ImageState.UpdateImageState(imagePixelSize, new FlipRotateInfo());
      }
      
      SingleImagePreviewUpdated?.Invoke(CurrentPreview, imagePixelSize);

      // Zoom is enabled after every update, including one with a null preview.
      _eventAggregator.GetEvent<TopToolbarEnabledEvents.ZoomEnabled>().Publish(true);
    }

    private static System.Drawing.Size GetImageSize(IDAMImageModel imageModel)
    {
      if (imageModel == null)
      {
        return System.Drawing.Size.Empty;
      }

      // Crop size takes precedence: a 4000x3000 image cropped to 1000x800 reports 1000x800.
      if (CropHelper.TryGetSize(imageModel.CurrentState?.CropInfo, out System.Drawing.Size cropSize))
      {
        return cropSize;
      }

      return new System.Drawing.Size(imageModel.Width, imageModel.Height);
    }

    private void OnUpdateColorContext(BitmapFrame preview)
    {
      CurrentPreview = preview;
      System.Drawing.Size size = GetImageSize(SelectedModel);
      SingleImagePreviewUpdated?.Invoke(preview, size);
    }

    private void RequestMiplImagePreview()
    {
      // Cancels the previous load's token; that token is also carried in the published args, so
      // consumers can tell that a result is stale.
      if (_cancellationTokenSource != null)
      {
        _cancellationTokenSource.Cancel();
      }

      var imageModel = SelectedModel;

      if (imageModel != null)
      {
        // Each load gets its own source, captured by the closure, so it keeps its own token after
        // the field is replaced by a newer load.
        var cancellationTokenSource = new CancellationTokenSource();
        _cancellationTokenSource = cancellationTokenSource;

        _taskManager.Schedule(() =>
        {
          IMiplImage miplImage = _previewManager.GetMiplImagePreview(imageModel, PreviewSizeEnum.DBSmall, cancellationTokenSource.Token);

          // Falls back from DBSmall to Min when the first lookup yields nothing; the result may
          // still be null and is published anyway.
          if (miplImage == null)
          {
            miplImage = _previewManager.GetMiplImagePreview(imageModel, PreviewSizeEnum.Min, cancellationTokenSource.Token);
          }

          ImagePreviewLoadedArgs imagePreviewLoadedArgs = new ImagePreviewLoadedArgs(imageModel.Guid, miplImage, cancellationTokenSource.Token);
          _eventAggregator.GetEvent<ImagePreviewLoaded>().Publish(imagePreviewLoadedArgs);
        }, PriorityEnum.HighestPriority, SubPriorityEnum.LowPriority);
      }
    }
  }
}
