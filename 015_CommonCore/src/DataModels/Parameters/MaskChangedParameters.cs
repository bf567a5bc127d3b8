/*
 * Carries a layer ID and the bitmap of its changed mask.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
	public class MaskChangedParameters
	{
		public uint IdLayer { get; set; }
		public BitmapSource Image { get; set; }

		public MaskChangedParameters(uint idLayer, BitmapSource image)
		{
			IdLayer = idLayer;
			Image = image;
		}
	}
}
