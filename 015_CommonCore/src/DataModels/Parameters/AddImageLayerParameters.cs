/*
 * Options for adding an image layer. All four constructors chain to the first, which sets the
 * image, names, the layer to insert after and the rotation flag. Each other constructor then sets
 * one more option: the mapping mode, the history ID or crop inversion. Unset options keep their
 * defaults: HistoryId null, mapping NoAdjustment, DoInvertCrop and IgnoreRotation false.
 */
using MiplWrapper;
using System;

namespace Common.Core.DataModels.Parameters
{
	public class AddImageLayerParameters
	{
		public IMiplImage MiplImage { get; set; }

		internal string LayerName { get; set; }

		internal string FileName { get; set; }

		internal uint LayerAfterId { get; set; }

		public Guid? HistoryId { get; set; }

		internal bool DoInvertCrop { get; set; }

		internal ImageMappingModes ImageMappingMode { get; set; } = ImageMappingModes.NoAdjustment;

		internal bool IgnoreRotation { get; set; }


		public AddImageLayerParameters(IMiplImage image, string layerName, string fileName, uint afterLayerID, bool ignoreRotation = false)
		{
			MiplImage = image;
			LayerName = layerName;
			FileName = fileName;
			LayerAfterId = afterLayerID;
			IgnoreRotation = ignoreRotation;
			HistoryId = null;
		}

		public AddImageLayerParameters(IMiplImage image, string layerName, string fileName, uint afterLayerID, ImageMappingModes imagemappingMode, bool ignoreRotation = false)
			: this(image, layerName, fileName, afterLayerID, ignoreRotation)
		{
			ImageMappingMode = imagemappingMode;
		}

		/// <summary>
		/// This overload passes no rotation flag, so IgnoreRotation is always false here.
		/// </summary>
		public AddImageLayerParameters(IMiplImage image, string layerName, string fileName, uint afterLayerID, Guid historyid)
			: this(image, layerName, fileName, afterLayerID)
		{
			HistoryId = historyid;
		}

		public AddImageLayerParameters(IMiplImage image, string layerName, string fileName, uint afterLayerID,
			bool doInvertCrop, bool ignoreRotation = false)
			: this(image, layerName, fileName, afterLayerID, ignoreRotation)
		{
			DoInvertCrop = doInvertCrop;
		}
	}
}
