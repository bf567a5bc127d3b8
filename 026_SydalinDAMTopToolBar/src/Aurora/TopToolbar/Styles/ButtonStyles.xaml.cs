using System.Windows;
using System.Windows.Controls;

namespace Aurora.TopToolbar.Styles
{
    public partial class ButtonStyles : ResourceDictionary
    {
    }
}
