/*
 * Describes one layer of a parsed history step, with its IDs, plist node, mask, visibility,
 * texture paths and type. ParsedDocumentState gathers those layers with the current layer
 * position, the preferred canvas and crop sizes, the crop adjustment and the image orientation.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.DataModels.History
{
	public class HistoryLayerInfo
	{
		/// <summary>
		/// Слой.ID
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Слой.StateID
		/// </summary>
		public Guid State { get; set; }

		public PListNet.Nodes.DictionaryNode Node { get; set; }

		public Guid MaskGuid { get; set; }

		public bool IsHidden { get; set; }

		public string TexturePath { get; set; }

		public string HistoryTextureName { get; set; }

		public Infrastructure.Enums.LayerTypeEnum LayerType { get; set; }
	}

	public class ParsedDocumentState
	{
		public Size PreferredStateCanvasSize { get; set; }

		public Size PreferredCropImageSize { get; set; }

		/// <summary>
		/// Слои документа
		/// </summary>
		public List<HistoryLayerInfo> Layers { get; set; }

		/// <summary>
		/// Текущий слой
		/// </summary>
		public int CurrentLayerPos { get; set; }

		/// <summary>
		/// Cut-информация и уточнение cut-трансформации
		/// </summary>
		public ICropAdjustment CropAdjustment { get; set; }

		/// <summary>
		/// When parsing sets no orientation, it stays ORIENT_TOPLEFT.
		/// </summary>
		public ImageOrientationEnum ImageOrientation { get; set; } = ImageOrientationEnum.ORIENT_TOPLEFT;

		/// <summary>
		/// Layers is copied by reference, so both states share one list and its items.
		/// CropAdjustment is copied through its own Copy when present and stays null otherwise.
		/// </summary>
		public ParsedDocumentState Copy()
		{
			return new ParsedDocumentState
			{
				Layers = Layers,
				CurrentLayerPos = CurrentLayerPos,
				PreferredStateCanvasSize = PreferredStateCanvasSize,
				PreferredCropImageSize = PreferredCropImageSize,
				CropAdjustment = CropAdjustment?.Copy(),
				ImageOrientation = ImageOrientation,
			};
		}
	}
}
