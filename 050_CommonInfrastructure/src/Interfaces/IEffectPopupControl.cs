/*
 * Lets a control expose the read-write popup placement data described by IPopupInfo.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IEffectPopupControl
    {
        IPopupInfo PopupInfo { get; set; }
    }
}
