/*
 * Builds the two ControlSettings presets for the hand-style image views: single-image viewing with
 * comparison enabled, and the picker with comparison turned off.
 */
using System;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;

namespace Sydalin.DAM.MainContent.Helpers
{
    public static class ControlSettingsHelper
    {
        /// <summary>
        /// The double-click action is stored as given, so passing null leaves the view with no
        /// double-click action; zoom on click is off unless requested.
        /// </summary>
        public static ControlSettings CreateSingleImageViewSettings(Action doubleClickAction, bool canZoomOnClick = false)
        {
            return new ControlSettings
            {
                ControlType = NavigationToViewEnum.Move,
                IsCanCompare = true,
                IsCanQuickCompare = true,
                DoubleClickAction = doubleClickAction,
                IsCanZoomOnClick = canZoomOnClick
            };
        }

        public static ControlSettings CreatePickerSettings()
        {
            return new ControlSettings
            {
                ControlType = NavigationToViewEnum.Picker,
                IsCanCompare = false,
                IsCanQuickCompare = false
            };
        }
    }
}
