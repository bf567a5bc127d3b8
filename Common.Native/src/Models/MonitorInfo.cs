using System.Drawing;
using System.Windows.Forms;

namespace Common.Native.Models
{
    /// <summary>
    /// The display the program runs on.
    /// </summary>
    public static class MonitorInfo
    {
        public static Size CurrentResolution => Screen.PrimaryScreen.Bounds.Size;
    }
}
