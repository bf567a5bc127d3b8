/*
 * Application settings that are plain read-write properties, plus a method that picks the preset
 * file extension from the application helper's IsSydalin flag.
 */
using System;
using Common.Core.Containers.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Infrastructure.Logics;

namespace Common.Core.Containers.Models
{
	[Obsolete]
	public class AppSettings : IAppSettings
	{
		/// <summary>
		/// Returns ".lmp" when IsSydalin is true and ".sal" otherwise; with withDot set to false
		/// the dot is dropped, giving "lmp" or "sal".
		/// </summary>
		public string GetPresetExtension(bool withDot = true)
		{
			var dot = withDot ? "." : string.Empty;
			return ApplicationHelper.Instance.IsSydalin ? $"{dot}lmp" : $"{dot}sal";
		}

		public bool IsRawDevelopApplyInLoadImage { get; set; }

		public bool IsRightPanelNavigationExtended { get; set; }

		/// <summary>
		/// Очищать возможные предпросмотры пресетов
		/// </summary>
		public bool IsClearPresetPreviews { get; set; }

		public bool IsBackgroundSelectionDisabled { get; set; }

		public IProcessingSettings ProcessingSettings { get; set; }

		/// <summary>
		/// Путь к иконке приложения
		/// </summary>
		public Uri AppIconUri { get; set; }

		public int DefaultPresetGroupId { get; set; }
	}
}
