/*
 * Empty interface for the setup's licence screen; it declares no members.
 */
namespace Installer.Interfaces.Views
{
    public interface ILicenseView
    {
    }
}
