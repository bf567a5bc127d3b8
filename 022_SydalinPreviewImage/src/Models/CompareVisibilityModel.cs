/*
 * Forwards compare and quick-compare visibility changes to listeners, but only when the loaded
 * control settings allow each feature. Quick-compare changes arrive through the shared event
 * aggregator, subscribed once at construction and delivered on the UI thread. Compare changes come
 * from the render manager's event, which LoadModel attaches and UnloadModel detaches, so those two
 * calls must be paired.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;
using Common.Core.Interfaces.ImageView;

namespace Sydalin.PreviewImage.Models
{
  public class CompareVisibilityModel
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly IRenderManager _renderManager;
    /// <summary>
    /// Both flags stay false until LoadModel runs, so any notification that arrives before then is
    /// dropped.
    /// </summary>
    private bool _isCanCompare;
    private bool _isCanQuickCompare;


    public event Action<bool> CompareVisibilityChanged;
    public event Action<bool> QuickCompareVisibilityChanged;



    public CompareVisibilityModel(IRenderManager renderManager)
    {
      _eventAggregator = EventContainer.EventInstance.EventAggregator;
      _renderManager = renderManager;

      Init();
    }

    public void LoadModel(IControlSettings controlSettings)
    {
      _isCanCompare = controlSettings.IsCanCompare;
      _isCanQuickCompare = controlSettings.IsCanQuickCompare;

      _renderManager.IsCompareVisibleChanged += OnImageCompareVisibilityChanged;
      
      // Runs after the handler is attached, so if this reset raises IsCompareVisibleChanged,
      // listeners also receive the hidden state.
      SetCurrentValues();
    }

    public void UnloadModel()
    {
      // Without this, each further LoadModel would attach the handler again, and every change
      // would then be raised once per attachment.
      _renderManager.IsCompareVisibleChanged -= OnImageCompareVisibilityChanged;
    }

    private void Init()
    {
      _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnImageQuickCompareVisibilityChanged, ThreadOption.UIThread, false);
    }

    private void SetCurrentValues()
    {
      _renderManager.ImageState.SetIsCompareVisible(false);
    }

    private void OnImageCompareVisibilityChanged(bool isVisible)
    {
      if (_isCanCompare)
      {
        RaiseCompareVisibilityChanged(isVisible);
      }
    }

    private void OnImageQuickCompareVisibilityChanged(bool isVisible)
    {
      if (_isCanQuickCompare)
      {
        RaiseQuickCompareVisibilityChanged(isVisible);
      }
    }

    private void RaiseCompareVisibilityChanged(bool isVisible)
    {
      CompareVisibilityChanged?.Invoke(isVisible);
    }
    private void RaiseQuickCompareVisibilityChanged(bool isVisible)
    {
      QuickCompareVisibilityChanged?.Invoke(isVisible);
    }
  }
}
