/*
 * Applies mask edits to layouts through MaskManager and keeps the document's layer display in step
 * through ILayersManager. Each editing method changes the mask by layout id and then calls
 * MaskUpdate. Most then add a localized history step named after the document's current layout.
 * The WithoutHistory variants skip that step. CopyMask only copies and sets CanCopy, with no
 * refresh or history.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
  public class MasksService : IMasksService
  {
    private readonly HistoryService _historyService;
    private readonly MaskManager _maskManager;
    private readonly ILayersManager _layersManager;

    public MasksService(HistoryService historyService, MaskManager maskManager, ILayersManager layersManager)
    {
      _historyService = historyService.OrThrowIfNull(nameof(historyService));
      _maskManager = maskManager.OrThrowIfNull(nameof(maskManager));
      _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
    }

    /// <summary>
    /// Becomes true on the first copy; nothing here sets it back to false.
    /// </summary>
    public bool CanCopy { get; private set; }

    public void ClearMask(IImageDocument document, uint idLayout)
    {
      _maskManager.ClearMask(idLayout);
      MaskUpdate(document, idLayout);

      // The name comes from CurrentLayout, not from idLayout; with no current layout the null
      // argument formats as empty, giving ": Mask Cleared".
      var stepDescriptionFormatting = string.Format("{0}: Mask Cleared".Translate(), document.CurrentLayout?.Name);
      _historyService.AddStep(stepDescriptionFormatting, document.CancellationToken);
    }

    public void ClearMaskWithoutHistory(IImageDocument document, uint idLayout)
    {
      _maskManager.ClearMask(idLayout);
      MaskUpdate(document, idLayout);
    }

    public void RemoveMask(IImageDocument document, uint idLayout)
    {
      _maskManager.RemoveMask(idLayout);
      MaskUpdate(document, idLayout);

      // Uses the same description text as ClearMask.
      var stepDescriptionFormatting = string.Format("{0}: Mask Cleared".Translate(), document.CurrentLayout?.Name);
      _historyService.AddStep(stepDescriptionFormatting, document.CancellationToken);
    }

    public void RemoveMaskWithoutHistory(IImageDocument document, uint idLayout)
    {
      _maskManager.RemoveMask(idLayout);
      MaskUpdate(document, idLayout);
    }

    public void InvertMask(IImageDocument document, uint idLayout)
    {
      _maskManager.InvertMask(idLayout);
      MaskUpdate(document, idLayout);

      var stepDescriptionFormatting = string.Format("{0}: Mask Inverted".Translate(), document.CurrentLayout?.Name);
      _historyService.AddStep(stepDescriptionFormatting, document.CancellationToken);
    }

    public void FillMask(IImageDocument document, uint idLayout)
    {
      _maskManager.FillMask(idLayout);
      MaskUpdate(document, idLayout);

      var stepDescriptionFormatting = string.Format("{0}: Mask Filled".Translate(), document.CurrentLayout?.Name);
      _historyService.AddStep(stepDescriptionFormatting, document.CancellationToken);
    }

    public void CopyMask(IImageDocument document, uint idLayout)
    {
      // Only the manager's copy buffer changes, so no display refresh or history step is needed.
      _maskManager.CopyMask(idLayout);
      CanCopy = true;
    }

    public void PasteMask(IImageDocument document, uint idLayout)
    {
      // CanCopy is not checked here; the paste goes straight to MaskManager.
      _maskManager.PasteMask(idLayout);
      MaskUpdate(document, idLayout);

      var stepDescriptionFormatting = string.Format("{0}: Mask Pasted".Translate(), document.CurrentLayout?.Name);
      _historyService.AddStep(stepDescriptionFormatting, document.CancellationToken);
    }

    public void ShowMask(bool isShow)
    {
      // Applies without a document or layout, with no refresh or history.
      _maskManager.ShowMask(isShow);
    }

    /// <summary>
    /// Forwards to the layers manager's cache refresh for the layout.
    /// </summary>
    public void MaskCacheUpdate(IImageDocument document, uint idLayout)
    {
      _layersManager.LayoutMaskCacheUpdate(document, idLayout);
    }

    public void MaskUpdate(IImageDocument document, uint idLayout)
    {
      // The refresh every mask edit here calls after changing the mask.
      _layersManager.LayoutMaskUpdate(document, idLayout);
    }

    public void MaskUpdateOnlyPreview(IImageDocument document, uint idLayout)
    {
      // Forwards to the layers manager's preview-only mask refresh.
      _layersManager.LayoutMaskUpdateOnlyPreview(document, idLayout);
    }
  }
}
