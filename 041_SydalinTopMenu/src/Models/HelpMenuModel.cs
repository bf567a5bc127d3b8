/*
 * Maps help menu items to actions: three open addresses taken from the shared UrlManager, one
 * shows the update dialog and one shows the about window. No state is kept.
 */
using Common.Infrastructure.Logics;
using Common.Localizer;
using Common.Update;
using Sydalin.About.Models;

namespace Sydalin.TopMenu.Models
{
    public class HelpMenuModel
    {
        public void CheckForUpdates()
        {
            UpdateDialog.Show(false);
        }

        public void OpenUserGuide()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuHelpUserGuide());
        }

        public void OpenVideoTutorials()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuHelpVideoTutorials());
        }

        public void OpenTelmeniaBlog()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuHelpEvderiaBlog());
        }

        public void OpenAboutWindow()
        {
            AboutWindow.ShowDialog();
        }
    }
}
