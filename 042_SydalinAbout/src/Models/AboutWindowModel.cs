/*
 * Supplies the About window's text and actions: a localized version string from the entry
 * assembly, a localized activation line from the license checker, and a developers list read from
 * an embedded text resource. Opening a link or file catches any failure and shows a localized
 * message box instead of throwing.
 */
using System;
using Common.Infrastructure.Logics;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Common.Localizer.Helpers;
using Common.Licensing.Models;
using System.Linq;

namespace Sydalin.About.Models
{
	internal class AboutWindowModel
	{
		public string ProductVersion
		{
			// A null entry assembly leaves only the translated word followed by a space.
			get => TranslatorExtension.Translate("Version") + $" {Assembly.GetEntryAssembly()?.GetName().Version}";
		}

		public string ActivationCode
		{
			get
			{
				// A null or empty code counts as a trial.
				if (string.IsNullOrEmpty(LicenseChecker.Instance.ActivationCode))
				{
					return TranslatorExtension.Translate("Trial Version");
				}
				else
				{
					return TranslatorExtension.Translate("Activation Key") + " " + LicenseChecker.Instance.ActivationCode;
				}
			}
		}
		internal void OpenURL(string url)
		{
			try
			{
				UrlManager.Instance.OpenUrl(url);
			}
			catch
			{
				MessageBox.Show(string.Format(TranslatorExtension.Translate("Link {0} cannot be opened"), url));
			}
		}

		internal void OpenFile(string path)
		{
			try
			{
				Process.Start(path);
			}
			catch
			{
				MessageBox.Show(string.Format(TranslatorExtension.Translate("File {0} cannot be opened"), path));
			}
		}

		internal string GetDevelopersList()
		{
			string result = string.Empty;

			// An assembly named X yields the resource name X.Resources.Developers.txt.
			var resourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.Developers.txt";

			string[] names = Assembly.GetExecutingAssembly().GetManifestResourceNames();

			// A missing resource leaves the result as an empty string.
			if (names.Contains(resourceName))
			{
				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
				{
					if (stream != null)
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							result = reader.ReadToEnd();
						}
					}
				}
			}
			return result;
		}
	}
}
