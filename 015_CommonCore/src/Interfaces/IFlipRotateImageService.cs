using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.Plugin;
using Prism.Events;
using System.Threading;
using static Common.Infrastructure.Logics.EventContainer;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Flips and rotates the image of a document.
    /// </summary>
    public interface IFlipRotateImageService
    {
        bool GetCanRotateCCW();

        bool GetCanRotateCW();

        bool GetCanFlip();

        void RotateCW(IImageDocument document);

        void RotateCCW(IImageDocument document);

        void FlipVertical(IImageDocument document);

        void FlipHorizontal(IImageDocument document);
    }
}
