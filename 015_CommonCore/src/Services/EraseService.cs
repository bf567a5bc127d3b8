/*
 * Drives the erase tool on top of an EraseManager, adding history steps, layer creation and
 * analytics. The _isStroke flag is cleared whenever a brush controller is created and set by the
 * first Stroke after that. Until then SaveBrush writes nothing and IsBrushExist reports false.
 * CompleteEraseAsync takes the manager's current image, caches it in the document and frees the
 * manager's resources. It then inserts the image as a new layer after the document's current
 * layer.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Models.FlipRotate;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Common.Core.Services
{
  public class EraseService
  {
    private HistoryService _historyService;
    private EraseManager _eraseManager;
    private ILayersManager _layersManager;
    /// <summary>
    /// True once Stroke has been called since the last CreateMiplBrushControllerAsync; it gates
    /// both SaveBrush overloads.
    /// </summary>
    private bool _isStroke;
    /// <summary>
    /// Stored as given, without the null check used for the other dependencies; both analytics
    /// calls dereference it.
    /// </summary>
    private readonly IAnalyticsHelper _analyticsHelper;

    public uint IDLayer => _eraseManager.IDLayer;

    public EraseService(
      HistoryService historyService,
      EraseManager eraseManager,
      ILayersManager layersManager,
      IAnalyticsHelper analyticsHelper)
    {
      _historyService = historyService.OrThrowIfNull(nameof(historyService));
      _eraseManager = eraseManager.OrThrowIfNull(nameof(eraseManager));
      _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
      _analyticsHelper = analyticsHelper;
    }

    public Task CreateMiplBrushControllerAsync()
    {
      // Clearing the flag first means a new brush session starts with no recorded strokes.
      _isStroke = false;
      return _eraseManager.CreateMiplBrushControllerAsync();
    }

    public void SetBrushSetting(BrushSettingWrapper brushSetting)
    {
      _eraseManager.SetBrushSetting(brushSetting);
    }

    public void SetMaskSetting(MaskSettingWrapper maskSetting)
    {
      _eraseManager.SetMaskSetting(maskSetting);
    }

    public void ForceDensityFeatherApplying()
    {
      _eraseManager.ForceDensityFeatherApplying();
    }

    public void SetBrushMode(BrushModeEnum brushMode)
    {
      _eraseManager.SetBrushMode(brushMode);
    }

    public void StartBrush()
    {
      _eraseManager.StartBrush();
    }

    public void FinishBrush()
    {
      _eraseManager.FinishBrush();
    }

    public void SaveBrush(CancellationToken cancellationToken)
    {
      if (_isStroke)
      {
        // The placeholder is filled with an empty string, so the step reads ": Strokes Finished"
        // with nothing before the colon.
        var stepDescriptionFormatting = string.Format("{0}: Strokes Finished".Translate(), string.Empty);
        _historyService.AddStep(stepDescriptionFormatting, cancellationToken);
      }
    }

    public void SaveBrush(string customLayoutName, CancellationToken cancellationToken)
    {
      if (_isStroke)
      {
        // Same as the other overload but puts the caller's layout name before the colon.
        var stepDescriptionFormatting = string.Format("{0}: Strokes Finished".Translate(), customLayoutName);
        _historyService.AddStep(stepDescriptionFormatting, cancellationToken);
      }
    }

    public void CancelBrush()
    {
      _eraseManager.CancelBrush();
    }

    public void Stroke(Point point)
    {
      // The flag is set only after the manager call returns; if Stroke throws, the flag keeps its
      // old value.
      _eraseManager.Stroke(point);
      if (!_isStroke)
      {
        _isStroke = true;
      }
    }

    public void ClearMask()
    {
      _eraseManager.ClearMask();
    }

    public void StartReceiveMask()
    {
      _eraseManager.StartReceiveMask();
    }

    public void StopReceiveMask()
    {
      _eraseManager.StopReceiveMask();
    }

    public Task FreeResourcesAsync()
    {
      return _eraseManager.FreeResourcesAsync();
    }

    public Task CancelEraseAsync()
    {
      // The analytics task is started but not awaited; the returned task covers only freeing
      // resources.
      _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.EraseToolCancel, LicenseChecker.Instance.IsTrial);

      return _eraseManager.FreeResourcesAsync();
    }

    public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
    {
      _eraseManager.SetBrushImageOrientation(flipRotateInfo);
    }

    public bool IsBrushExist() => _isStroke;

    public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(uint layerID)
    {
      return _eraseManager.GetMaskEmptyParametersAsync(layerID);
    }

    public Task<IMiplImage> EraseAsync()
    {
      return _eraseManager.EraseAsync();
    }

    public async Task CompleteEraseAsync(IImageDocument document, CancellationToken cancellationToken)
    {
      // A null image aborts with a plain Exception before anything is cached or freed.
      var miplImage = await _eraseManager.GetCurrentImageAsync();
      if (miplImage == null)
      {
        throw new Exception("GetCurrentImage Error");
      }

      // The image is cached in the document before the manager's resources are freed, and the
      // cache name goes into the new layer's parameters.
      var cacheNameImageFile = document.CacheManager.AddMiplImageToCache(miplImage);

      await FreeResourcesAsync();

      // The new layer is placed after document.CurrentLayer, and the layer returned by the layers
      // manager is marked through SetLayerOriginalTextureModyfied.
      AddImageLayerParameters addImageLayerParameters = new AddImageLayerParameters(miplImage, "Erased image layer".Translate(), cacheNameImageFile, document.CurrentLayer.ID, true);
      _layersManager.AddImageLayerAfterLayer(document, addImageLayerParameters, cancellationToken).SetLayerOriginalTextureModyfied();

      // Analytics are sent only after the layer has been added; DontAwait leaves the task running
      // without waiting.
      _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.EraseToolApply, LicenseChecker.Instance.IsTrial).DontAwait();
    }

    /// <summary>
    /// Records the apply step separately; CompleteEraseAsync adds no history itself, so the two
    /// calls are made apart.
    /// </summary>
    public void SaveHistory(CancellationToken cancellationToken)
    {
      var stepDescriptionFormatting = "Erase: Apply".Translate();
      _historyService.AddStep(stepDescriptionFormatting, cancellationToken);
    }
  }
}
