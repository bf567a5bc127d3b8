namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// Sydalin 4 takes the standalone links and has its own update source and installer.
    /// </summary>
    public class Sydalin4OnlineUrls : Sydalin3OnlineUrls
    {
        public override string UpdateServer => "https://sydalin4win.vendor.example/";

        public override string UpdateInstaller => "Sydalin4_Setup.exe";
    }
}
