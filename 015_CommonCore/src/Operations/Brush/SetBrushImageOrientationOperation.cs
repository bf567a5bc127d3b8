/*
 * Passes the image orientation captured at construction to the processing manager's brush; with a
 * null manager the call is skipped and nothing else happens.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class SetBrushImageOrientationOperation : ProcessingOperation
	{
		private ImageOrientationEnum ImageOrientation { get; set; }

		public SetBrushImageOrientationOperation(ImageOrientationEnum imageOrientation)
		{
			ImageOrientation = imageOrientation;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.SetBrushImageOrientation(ImageOrientation);
			}
		}
	}
}
