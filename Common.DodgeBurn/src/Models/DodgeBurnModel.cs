using System;
using System.Windows;
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using MiplWrapper;

namespace Common.DodgeBurn.Models
{
    /// <summary>
    /// Dodge and burn painting on the filter the panel's paint button names: the filter's dodge
    /// mask is prepared and the brush made on it once the tool is open and the filter known (the
    /// button opens the tool, then names the filter); strokes paint the mask lighter (dodge) or
    /// darker (burn), and leaving saves them with a history step.
    /// </summary>
    public class DodgeBurnModel
    {
        public const int MinBrushSize = 1;
        public const int MaxBrushSize = 50;

        private IImageDocument _document;
        private DodgeBurnLayerFilterChangedParameters _parameters;
        private IFilterDTO _brushFilter;
        private bool _isInStroke;

        public DodgeBurnModel()
        {
            // Kept by the model's own reference (weak), so a model whose view is gone drops out.
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Subscribe(OnDodgeBurnLayerFilterChanged);
            eventAggregator.GetEvent<ReinitBrush>().Subscribe(OnReinitBrush);
        }

        /// <summary>
        /// The brush radius in percent of the view's shorter side, and its softness in percent.
        /// </summary>
        public int BrushSize { get; private set; } = 5;

        public int BrushSoftness { get; private set; } = 50;

        /// <summary>
        /// Paint dodges, erase burns.
        /// </summary>
        public BrushModeEnum BrushMode { get; private set; } = BrushModeEnum.PAINT;

        public void NavigateTo(IImageDocument document)
        {
            _document = document;
            InitBrush();
        }

        public void SetBrush(int size, int softness)
        {
            BrushSize = Math.Max(MinBrushSize, Math.Min(MaxBrushSize, size));
            BrushSoftness = Math.Max(0, Math.Min(100, softness));
            if (_brushFilter != null)
            {
                _document.BrushService.SetBrushSetting(new BrushSettingWrapper { Radius = BrushSize / 100f, Softness = BrushSoftness / 100f, Opacity = 1 });
            }
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            BrushMode = brushMode;
            if (_brushFilter != null)
            {
                _document.BrushService.SetBrushMode(brushMode);
            }
        }

        public void StartStroke(Point point)
        {
            if (_brushFilter != null)
            {
                _isInStroke = true;
                _document.BrushService.StartBrush();
                _document.BrushService.Stroke(point);
            }
        }

        public void Stroke(Point point)
        {
            if (_isInStroke)
            {
                _document.BrushService.Stroke(point);
            }
        }

        public void StopStroke()
        {
            if (_isInStroke)
            {
                _isInStroke = false;
                _document.BrushService.FinishBrush();
                _document.MasksService.MaskUpdate(_document, _brushFilter.ID);
            }
        }

        public void NavigateFrom()
        {
            StopStroke();
            if (_brushFilter != null)
            {
                _document.BrushService.FreeResources();
                try
                {
                    _document.BrushService.SaveBrush(_parameters.Filter.Name, _document.Guid, _document.CancellationToken);
                }
                catch (OperationCanceledException)
                {
                    // the document was closed
                }
            }

            _document = null;
            _parameters = null;
            _brushFilter = null;
        }

        private void InitBrush()
        {
            if (_document == null || _parameters == null)
            {
                return;
            }

            _document.LayersService.PrepareFilterDodgeBurn(_document, _parameters.Layer.ID, _parameters.Filter.ID);
            _brushFilter = _document.LayersService.GetFilterDodgeBurn(_parameters.Filter);
            _document.BrushService.CreateMiplBrushController(_brushFilter);
            SetBrush(BrushSize, BrushSoftness);
            SetBrushMode(BrushMode);
        }

        private void OnDodgeBurnLayerFilterChanged(DodgeBurnLayerFilterChangedParameters parameters)
        {
            _parameters = parameters;
            InitBrush();
        }

        /// <summary>
        /// The filter was reset: its mask is new, so is the brush.
        /// </summary>
        private void OnReinitBrush(uint filterID)
        {
            if (_brushFilter != null && _parameters.Filter.ID == filterID)
            {
                _document.BrushService.FreeResources();
                InitBrush();
            }
        }
    }
}
