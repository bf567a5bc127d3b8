/*
 * Carries the UUID of a preset and its new preview bitmap, both fixed once constructed.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
	public class PresetUpdatePreviewParameters
	{
		public string Uuid { get; private set; }
		public BitmapSource Preview { get; private set; }

		public PresetUpdatePreviewParameters(string presetUuid, BitmapSource preivew)
		{
			Uuid = presetUuid;
			Preview = preivew;
		}
	}
}
