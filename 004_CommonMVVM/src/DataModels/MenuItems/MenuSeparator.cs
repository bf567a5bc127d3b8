using Common.MVVM.DataModels.Abstract;

namespace Common.MVVM.DataModels.MenuItems
{
    /// <summary>
    /// A line between groups of menu items.
    /// </summary>
    public class MenuSeparator : CommonMenuItem
    {
        public MenuSeparator()
        {
        }

        public MenuSeparator(string name)
            : base(name)
        {
        }
    }
}
