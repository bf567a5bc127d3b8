/*
 * Gives the splash screen one text, built on each read from the translated "version" label, a
 * space and the about-version string.
 */
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Sydalin4.Splash
{
    public class SplashScreenWindowViewModel : ObservableItem
    {
        public string VersionText => GetVersion();

        private static string GetVersion() => string.Concat(TranslatorExtension.Translate("version"), " ", ApplicationHelper.Instance.GetAboutVersion());
    }
}
