/*
 * Decides when flip and rotate commands are offered and applies them to a document. Availability
 * is held in _canRotate, which comes from the current navigation module at construction and on
 * each NavigationToModuleEvent. RotateAbilityChangeEvent overwrites it, and both handlers run on
 * the UI thread. Each flip or rotate call first changes FlipRotateImageManager's state. It then
 * pushes the resulting FlipRotateInfo to the layers and the document's brush service, then to the
 * render manager, updates image size and UI, and records a history step last.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Logics.EventContainer;
using Common.Localizer.Helpers;
using Common.Plugin;
using Prism.Events;
using System.Threading;

namespace Common.Core.Services
{
  public class FlipRotateImageService : IFlipRotateImageService
  {
    private readonly IRenderManager _renderManager;
    private readonly FlipRotateImageManager _flipRotateImageManager;
    /// <summary>
    /// Taken from the shared EventInstance aggregator rather than passed in.
    /// </summary>
    protected readonly IEventAggregator _eventAggregator;
    private readonly HistoryService _historyService;
    private readonly ILayersManager _layersManager;

    /// <summary>
    /// Gates all three availability checks; whichever event arrived last decides its value.
    /// </summary>
    private bool _canRotate;

    public FlipRotateImageService(HistoryService historyService, ILayersManager layersManager, IRenderManager renderManager, FlipRotateImageManager flipRotateImageManager)
    {
      _historyService = historyService.OrThrowIfNull(nameof(historyService));
      _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
      _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
      _flipRotateImageManager = flipRotateImageManager.OrThrowIfNull(nameof(flipRotateImageManager));
      _eventAggregator = EventInstance.EventAggregator;
      Init();
    }

    private void Init()
    {
      _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
      _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Subscribe(OnRotateAbilityChanged, ThreadOption.UIThread);
      // A document opened while its view is shown starts with that view's rule.
      OnNavigationToModuleChanged(NavigationManager.Instance.GetCurrentModule());
    }

    private void OnRotateAbilityChanged(bool isRotationBlocked)
    {
      // The incoming value is stored as is, so true enables the commands; it lasts until the next
      // navigation event replaces it.
      _canRotate = isRotationBlocked;
    }

    private void OnNavigationToModuleChanged(NavigationToViewEnum module)
    {
      // Example: navigating to Preview sets true and to Crop sets false. Only Collage,
      // CollageColor and Preview enable flip and rotate; every other module, listed or not,
      // disables them.
      switch (module)
      {
        case NavigationToViewEnum.Home:
        case NavigationToViewEnum.Upscale:
        case NavigationToViewEnum.Super:
        case NavigationToViewEnum.ArtClassifier:
        case NavigationToViewEnum.Settings:
        case NavigationToViewEnum.ColorEnhance:
        case NavigationToViewEnum.Localization:
        case NavigationToViewEnum.Crop:
        case NavigationToViewEnum.Restore:
        case NavigationToViewEnum.CopyMove:
        case NavigationToViewEnum.Noise:
        case NavigationToViewEnum.Unblur:
        case NavigationToViewEnum.DarkSaver:
        case NavigationToViewEnum.IrregularSaver:
        case NavigationToViewEnum.EnlargeCanvas:
          _canRotate = false;
          break;
        case NavigationToViewEnum.Collage:
        case NavigationToViewEnum.CollageColor:
        case NavigationToViewEnum.Preview:
          _canRotate = true;
          break;
        default:
          _canRotate = false;
          break;
      }
    }

    public bool GetCanRotateCCW()
    {
      // Rotation also needs the plugin check, while flipping depends on _canRotate alone; the CW
      // and CCW checks are identical.
      return _canRotate && PluginHelper.Instance.CheckForAllowRotation();
    }

    public bool GetCanRotateCW()
    {
      return _canRotate && PluginHelper.Instance.CheckForAllowRotation();
    }

    public bool GetCanFlip()
    {
      return _canRotate;
    }

    public void RotateCW(IImageDocument document)
    {      
      // No availability check is made here; callers query GetCanRotateCW separately.
      _flipRotateImageManager.RotateCW();
      UpdateProcessing(document);
      UpdateDocumentAfterFlipRotate(document);
    }

    public void RotateCCW(IImageDocument document)
    {
      _flipRotateImageManager.RotateCCW();
      UpdateProcessing(document);
      UpdateDocumentAfterFlipRotate(document);
    }

    public void FlipVertical(IImageDocument document)
    {
      _flipRotateImageManager.FlipVertical();
      UpdateProcessing(document);
      UpdateDocumentAfterFlipRotate(document);
    }

    public void FlipHorizontal(IImageDocument document)
    {
      _flipRotateImageManager.FlipHorizontal();
      UpdateProcessing(document);
      UpdateDocumentAfterFlipRotate(document);
    }

    private void SaveHistoryStep(CancellationToken cancellationToken)
    {
      // The history text has no placeholders; only the translated string is used.
      var stepDescriptionFormatting = string.Format("Change orientation".Translate());
      _historyService.AddStep(stepDescriptionFormatting, cancellationToken, null, false);
    }

    private void UpdateProcessing(IImageDocument document)
    {
      // Layers and brush get the new orientation before the render manager does.
      _layersManager.SetImageOrientation(document, _flipRotateImageManager.FlipRotateInfo, true);
      document.BrushService.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
    }

    private void UpdateDocumentAfterFlipRotate(IImageDocument document)
    {
      // Render orientation, image size and UI are updated first, and the history step comes last
      // once the new orientation is applied everywhere.
      _renderManager.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
      _flipRotateImageManager.UpdateImageSize();
      _flipRotateImageManager.RaiseUIUpdate();
      SaveHistoryStep(document.CancellationToken);
    }
  }
}
