/*
 * Empty interface for the setup's completion screen; it declares no members.
 */
namespace Installer.Interfaces.Views
{
    public interface ICompleteView
    {
    }
}
