/*
 * Right panel navigation that sets the first view, reports develop mode and raises
 * CurrentViewChanged with the new view as object.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IRightPanelNavigationModel
    {
        void SetFirstView();

        bool IsDevelopMode { get; }

        event Action<object> CurrentViewChanged;
    }
}
