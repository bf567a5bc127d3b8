/*
 * Declares an internal class with no members.
 */
namespace Common.MVVM.Converters
{
    internal class MenuItemDataTemplateSelector
    {
    }
}
