namespace Installer.Interfaces.Views
{
    public interface ICustomMessageBoxView
    {
    }
}
