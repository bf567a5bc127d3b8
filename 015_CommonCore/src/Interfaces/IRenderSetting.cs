using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// What a render pass is asked to produce.
    /// </summary>
    public interface IRenderSetting
    {
        ProcessingRenderEnum ProcessingRender { get; }

        Size ImageResultSize { get; }

        FlipRotateInfo FlipRotateInfo { get; }

        bool GetIsRenderAbortable();
    }
}
