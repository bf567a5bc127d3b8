/*
 * Asks the processing manager to create a brush controller for the layer ID given at construction;
 * nothing happens when the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class CreateBrushControllerOperation : ProcessingOperation
	{
		private uint LayerID { get; set; }

		public CreateBrushControllerOperation(uint layerID)
		{
			LayerID = layerID;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.CreateMiplBrushController(LayerID);
			}
		}
	}
}
