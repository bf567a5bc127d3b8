/*
 * Empty interface for the setup's folder-selection screen; it declares no members.
 */
namespace Installer.Interfaces.Views
{
    public interface ISelectView
    {
    }
}
