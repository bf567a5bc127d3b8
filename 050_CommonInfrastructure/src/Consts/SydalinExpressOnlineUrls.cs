/*
 * Reuses every link of its base class except the five overridden here, which repoint the update
 * download and the load-image help links.
 */
namespace Common.Infrastructure.Consts
{
    public class SydalinExpressOnlineUrls : Sydalin3OnlineUrls
    {
        public override string UpdateServer => "https://sydalinexpress.vendor.example";

        public override string UpdateInstaller => "Sydalin_Express_Setup.exe";

        public override string LoadImageTutorial => "http://fx.vendor.example/Cr";

        public override string LoadImageUserGuide => "http://fx.vendor.example/Cr?c_url=1";

        public override string LoadImageMorePresets => "http://fx.vendor.example/Cr?c_url=2";
    }
}
