/*
 * Holds a preview job's document, layers manager and busy flag, and renders a preset preview in
 * the background. The preview is reported only if it is still relevant once rendering ends.
 */
using System;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;

namespace Common.Core.Models.Presets
{
	public class PresetProcessingData
	{
		public IImageDocument Document { get; set; }
		public ICommonLayersManager LayersManager { get; set; }
		public bool IsProcessing { get; set; }

		/// <summary>
		/// Checks for cancellation both before and after rendering, so a preview that became stale
		/// while rendering is dropped. Cancellation exceptions are swallowed. IsProcessing is
		/// cleared on success, on cancellation, and before any other exception is rethrown.
		/// </summary>
		public static async Task GetPreviewAsync(IImageDocument document, ICommonLayersManager layersManager, IPresetProcessingModel model, PresetUpdateDTO presetData, PresetProcessingData presetProcessingData)
		{
			try
			{
				if (!IsNeedCancelOperation(document, layersManager, presetData))
				{
					var image = await model.GetPreviewImage(document, layersManager, presetData.Preset, presetData.PreviewSynchronization.PreviewCancellationToken)
						.GetData()
						.ConfigureAwait(false);
					if (image != null && !IsNeedCancelOperation(document, layersManager, presetData))
					{
						presetData.ReportPreviewUpdated(new PresetUpdateResult(presetData.PreviewSynchronization, document,
							presetData.Preset,
							image));
					}
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				presetProcessingData.IsProcessing = false;
				throw;
			}

			presetProcessingData.IsProcessing = false;
		}

		/// <summary>
		/// Any one condition cancels: no document, a cancelled document or preview token, storage
		/// released by CleanDocument, or no current layer.
		/// </summary>
		private static bool IsNeedCancelOperation(IImageDocument document, ICommonLayersManager layersManager, PresetUpdateDTO presetData)
		{
			return document == null
				|| document.CancellationToken.IsCancellationRequested
				|| presetData.PreviewSynchronization.PreviewCancellationToken.IsCancellationRequested
				|| document.ImageStorage == null
				|| document.CurrentLayer == null;
		}
	}
}
