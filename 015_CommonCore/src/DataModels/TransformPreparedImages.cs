/*
 * Holds the foreground layer, its image and the background image prepared for a transform.
 */
using Common.Core.Interfaces;
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
	public class TransformPreparedImages
	{
		public ILayer ForegroundImageLayer { get; set; }
		public BitmapSource ForegroundImage { get; set; }
		public BitmapSource BackgroundImage { get; set; }
	}
}
