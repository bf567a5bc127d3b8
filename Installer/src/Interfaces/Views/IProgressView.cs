/*
 * Empty interface for the setup's progress screen; it declares no members.
 */
namespace Installer.Interfaces.Views
{
    public interface IProgressView
    {
    }
}
