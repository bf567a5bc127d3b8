using System;
using System.Windows;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Models
{
    /// <summary>
    /// The settings a mode hands to the shared image view when it is entered.
    /// </summary>
    public class ControlSettings : IControlSettings
    {
        public NavigationToViewEnum ControlType { get; set; }

        public bool IsCanCompare { get; set; }

        public bool IsCanQuickCompare { get; set; }

        public bool IsCanZoomOnClick { get; set; }

        public ZoomModeEnum? StartZoomMode { get; set; }

        public Action DoubleClickAction { get; set; }

        public Action<Point> StartDraw { get; set; }

        public Action<Point> Drawing { get; set; }

        public Action StopDraw { get; set; }

        public Action<Point> Moving { get; set; }
    }
}
