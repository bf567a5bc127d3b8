using System.Windows;
using System.Windows.Input;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Tells a double tap from two single taps: the second touch must come within the system's
    /// double-click time and near the first one.
    /// </summary>
    public class TapHelper
    {
        private const double MaxTapDistance = 40;

        private int _lastTapTimestamp;
        private Point _lastTapPosition;
        private bool _hasLastTap;

        public bool IsDoubleTap(TouchEventArgs e)
        {
            var position = e.GetTouchPoint(null).Position;
            var timestamp = e.Timestamp;

            var isDoubleTap = _hasLastTap
                              && timestamp - _lastTapTimestamp <= System.Windows.Forms.SystemInformation.DoubleClickTime
                              && (position - _lastTapPosition).Length <= MaxTapDistance;

            // A double tap is not the first tap of the next one.
            _hasLastTap = !isDoubleTap;
            _lastTapTimestamp = timestamp;
            _lastTapPosition = position;

            return isDoubleTap;
        }
    }
}
