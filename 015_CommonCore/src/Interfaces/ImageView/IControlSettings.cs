using System;
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// What a mode asks of the shared image view: its tool, which compares it allows, the zoom to
    /// start with, and the handlers that receive the drawing and pointer positions.
    /// </summary>
    public interface IControlSettings
    {
        NavigationToViewEnum ControlType { get; }

        bool IsCanCompare { get; }

        bool IsCanQuickCompare { get; }

        bool IsCanZoomOnClick { get; }

        ZoomModeEnum? StartZoomMode { get; }

        Action DoubleClickAction { get; }

        Action<Point> StartDraw { get; }

        Action<Point> Drawing { get; }

        Action StopDraw { get; }

        Action<Point> Moving { get; }
    }
}
