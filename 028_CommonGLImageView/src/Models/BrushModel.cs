/*
 * Forwards the image view's stroke start, drawing points, stroke end and pointer moves to the
 * callbacks of the loaded control settings. Before LoadModel or after UnloadModel, every Raise
 * call does nothing, as does any callback the settings leave null.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Hands the pointer positions of a stroke to the handlers of the loaded mode.
    /// </summary>
    public class BrushModel
    {
        private readonly IRenderManager _renderManager;
        private IControlSettings _controlSettings;

        public BrushModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        /// <summary>
        /// Replaces any settings loaded before, so a second load needs no unload in between.
        /// </summary>
        public void LoadModel(IControlSettings controlSettings)
        {
            _controlSettings = controlSettings;
        }

        public void UnloadModel()
        {
            _controlSettings = null;
        }

        public void RaiseStartDraw(Point point)
        {
            _controlSettings?.StartDraw?.Invoke(point);
        }

        public void RaiseDrawing(Point point)
        {
            _controlSettings?.Drawing?.Invoke(point);
        }

        public void RaiseStopDraw()
        {
            _controlSettings?.StopDraw?.Invoke();
        }

        public void RaiseMoving(Point point)
        {
            _controlSettings?.Moving?.Invoke(point);
        }
    }
}
