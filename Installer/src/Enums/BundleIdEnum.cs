namespace Installer.Enums
{
    /// <summary>
    /// Which build of the program is installed: the worldwide one or the Chinese one.
    /// </summary>
    public enum BundleIdEnum
    {
        WIN_LUM,
        CHINA
    }
}
