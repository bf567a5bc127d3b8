/*
 * Declares what every layer-like object exposes: a uint ID, name, mask bytes, opacity, blend mode,
 * enabled and hidden state, and Guid state values. Mask is the only member with a setter.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;

namespace Common.Core.Interfaces
{
    public interface ILayout
    {
        uint ID { get; }
        string Name { get; }
        List<byte> Mask { get; set; }
        double Opacity { get; }
        MiplBlendMode BlendMode { get; }
        bool IsBlendModeChanged { get; }
        LayerEnabledEnum LayerEnabled { get; }
        Guid State { get; }
        Guid MaskState { get; }
        bool IsMaskCached { get; }
        /// <summary>
        /// Идентификатор слоя для истории
        /// </summary>
        Guid HistoryId { get; }

        bool IsHidden { get; }
    }
}
