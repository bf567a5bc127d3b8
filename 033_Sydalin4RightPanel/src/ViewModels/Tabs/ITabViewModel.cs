/*
 * Contract a panel tab offers its button: group type, display name, selection state, current-layer
 * updates and a visibility-change event.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
    public interface ITabViewModel
    {
        FilterGroupType Type { get; }

        string TypeName { get; }

        bool IsSelected { get; }

        void SetCurrentLayer(ILayer layer);

        event Action<bool> VisibilityChanged;

        void UpdateLayerInfo(ILayer currentLayer);
    }
}
