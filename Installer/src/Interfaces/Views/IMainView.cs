namespace Installer.Interfaces.Views
{
    /// <summary>
    /// The setup's window; its content is the screen of the current step.
    /// </summary>
    public interface IMainView
    {
        object Content { get; set; }

        bool? ShowDialog();

        void Close();
    }
}
