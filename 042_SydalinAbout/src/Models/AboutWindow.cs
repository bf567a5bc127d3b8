using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Sydalin.About.Views;
using System.Windows;

namespace Sydalin.About.Models
{
	public static class AboutWindow
	{
		public static void ShowDialog()
		{
			Window window = null;

			var id = ApplicationHelper.Instance.AppInfo.ApplicationID;
			var type = ApplicationHelper.Instance.AppInfo.ApplicationType;

            // Every application type other than Normal gets the Express layout, including any
            // type added later.
            if (type != ApplicationTypeEnum.Normal)
			{
				window = new SydalinExpressAboutWindow();
			}
			else
			{
				window = new SydalinAboutWindow();
			}

			// ShowDialog blocks until the window closes.
			window?.ShowDialog();
		}
	}
}
