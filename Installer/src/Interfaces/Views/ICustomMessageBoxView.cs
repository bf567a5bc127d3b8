namespace Installer.Interfaces.Views
{
    /// <summary>
    /// The setup's message box; 032 registers it under this name and nothing calls a member of it.
    /// </summary>
    public interface ICustomMessageBoxView
    {
    }
}
