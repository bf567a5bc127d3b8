using System.Windows.Controls;
using Common.Infrastructure.Interfaces;

namespace Common.TabMenu.Views
{
    /// <summary>
    /// A popup's content; its opener says where and how large the popup is.
    /// </summary>
    public class EffectPopupControl : UserControl, IEffectPopupControl
    {
        public IPopupInfo PopupInfo { get; set; }
    }
}
