/*
 * Drives a clone-and-stamp brush session on one layout by forwarding every call to a
 * CloneAndStampManager. A caller first creates the controller for a layout, then sets brush
 * settings, brush mode, the clone source point and the stamp target point. After that it starts
 * the brush, sends strokes and previews, and ends with FinishBrush or CancelBrush. The service
 * itself keeps only a stroke flag and the layout name captured when the controller is created. The
 * history service is stored but not called here.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using MiplWrapper;
using System.Threading.Tasks;
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using Common.Licensing.Models;
using Common.Infrastructure.Logics.Special;
using Common.Web.Interfaces;
using Common.Infrastructure.Common.Extensions;

namespace Common.Core.Services
{
    public class CloneAndStampService
    {
        private HistoryService _historyService;
        private CloneAndStampManager _manager;
        private string _layoutName;
        private bool _isStroke;

        /// <summary>
        /// Read live from the manager, so it reflects whichever controller the manager currently
        /// holds.
        /// </summary>
        public uint IDLayer => _manager.IDLayer;

        public CloneAndStampService(HistoryService historyService, CloneAndStampManager manager)
        {
            // Both dependencies are required; a null argument throws before either field is
            // assigned.
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (manager == null) throw new ArgumentNullException(nameof(manager));
            _historyService = historyService;
            _manager = manager;
        }

        /// <param name="layout">Слой</param>
        public Task CreateMiplCloneAndStampControllerAsync(ILayout layout)
        {
            // Creating a controller clears the stroke flag, so each new session starts with no
            // stroke recorded.
            _isStroke = false;
            _layoutName = layout.Name;
            return _manager.CreateMiplCloneAndStampControllerAsync(layout.ID);
        }

        public Task CreateMiplCloneAndStampControllerAsync(uint layoutID)
        {
            // This overload clears the stroke flag but leaves _layoutName as set by any earlier
            // call.
            _isStroke = false;
            return _manager.CreateMiplCloneAndStampControllerAsync(layoutID);
        }

        /// <param name="brushSetting">Настройки кисти</param>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _manager.SetBrushSetting(brushSetting);
        }

        /// <param name="brushMode">Настройки режима работы кисти</param>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _manager.SetBrushMode(brushMode);
        }

        /// <param name="point"> Центр начала работы </param>
        public void SetClonePoint(Point point)
        {
            _manager.SetClonePoint(point);
        }

        /// <param name="point"> Центр новой работы </param>
        public void SetStampPoint(Point point)
        {
            _manager.SetStampPoint(point);
        }

        public void StartBrush()
        {
            _manager.StartBrush();
        }

        public void FinishBrush(Action<BitmapSource> action)
        {
            _manager.FinishBrush(action);
        }

        public void CancelBrush()
        {
            // The manager's asynchronous cancel is started but its task is not returned, so
            // callers cannot await it through this method.
            _manager.CancelBrushAsync();
        }

        public void Stroke(Point point)
        {
            _manager.StrokeAsync(point);

            // The flag is set on the first stroke and stays true until a controller is created
            // again.
            if (!_isStroke)
            {
                _isStroke = true;
            }
            
        }

        /// <param name="point">Центр превью области встравки</param>
        public void Preview(Point point)
        {
            _manager.PreviewAsync(point);
        }

        public Task CancelPreviewAsync()
        {
            return _manager.CancelPreviewAsync();
        }
    }
}
