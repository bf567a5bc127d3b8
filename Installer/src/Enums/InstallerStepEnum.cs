namespace Installer.Enums
{
    /// <summary>
    /// The screens of the setup in the order they come; Exit closes the setup.
    /// </summary>
    public enum InstallerStepEnum
    {
        License,
        Select,
        Progress,
        Complete,
        Exit
    }
}
