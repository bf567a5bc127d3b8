/*
 * Options for setting a layer's transform matrix, filled through an object initializer. Flags left
 * unset stay false, except AppendCropTransform, which starts true.
 */
using System.Drawing;
using System.Windows.Media;

namespace Common.Core.DataModels.Parameters
{
	public class SetTransformMatrixParameters
	{
		public uint LayerID { get; set; }
		public Matrix Matrix { get; set; }
		public bool TransformFromDoc { get; set; }
		public bool IsOriginalLayer { get; set; }
		public Size PreferredCanvasSize { get; set; }
		public bool IsPreviewProcessing { get; set; }

		/// <summary>
		/// Нужно ли учитывать Crop-трансформацию
		/// </summary>
		public bool AppendCropTransform { get; set; } = true;
	}
}
