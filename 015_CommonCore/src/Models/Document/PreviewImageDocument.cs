/*
 * Wraps an image as a minimal IImageDocument for preview work. Only the processing manager, cache
 * manager and image storage are required at construction; all the other managers and services are
 * plain settable properties. The document tears itself down through CleanDocument when its
 * processing manager raises AllProcessingsStopped, and also on Dispose. It never reports unsaved
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.Core.Models.Document
{
	public class PreviewImageDocument : IImageDocument, IDisposable
	{
		/// <summary>
		/// Captured once in the constructor and exposed read-only through CancellationToken.
		/// </summary>
		private CancellationToken _externalCancellationToken;

		public IMiplImage Original { get; private set; }
		public string ImagePath { get; private set; }
		public string Name { get; set; }
		/// <summary>
		/// A new identifier is generated per instance, so two previews of the same image still
		/// differ.
		/// </summary>
		public string Guid { get; } = System.Guid.NewGuid().ToString();

		public int LastSavedHistoryStep { get; set; }

		public HistoryManager HistoryManager { get; set; }
		public BrushManager BrushManager { get; set; }
		public CloneAndStampManager CloneAndStampManager { get; set; }
		public EraseManager EraseManager { get; set; }
		public PresetsManager PresetsManager { get; set; }
		public IWorkspacesManager WorkspacesManager { get; set; }

		public PresetsStorage PresetsStorage { get; set; }
		public INumberGeneratorService NumberGeneratorService { get; }

		public IDocumentInfo DocumentInfo { get; set; }
		public IImageStorage ImageStorage { get; private set; }
		public ISerializeSpecific SerializeSpecific { get; set; }
		public FiltersService FiltersService { get; set; }
		public PresetsService PresetsService { get; set; }

		public ILayersService LayersService { get; set; }
		public IMasksService MasksService { get; set; }
		public BrushService BrushService { get; set; }
		public IFlipRotateImageService FlipRotateImageService { get; set; }

		public CloneAndStampService CloneAndStampService { get; set; }
		public EraseService EraseService { get; set; }
		public CropService CropService { get; set; }
		public PickerService PickerService { get; set; }
		public ILayersManager LayersManager { get; set; }

		public CropManager CropManager { get; set; }
		public IExportManager ExportManager { get; set; }
		public MaskManager MaskManager { get; set; }
		public PickerManager PickerManager { get; set; }
		public Common.Core.Models.History.HistoryService HistoryService { get; set; }

		public ICacheManager CacheManager { get; private set; }

		public FlipRotateImageManager FlipRotateImageManager { get; set; }

		public WorkspacesService WorkspacesService { get; set; }
		

		public CancellationToken CancellationToken
		{
			get { return _externalCancellationToken; }
		}

		public IProcessingManager ProcessingManager { get; private set; }
		public ILayer CurrentLayer { get; set; }
		public List<ILayer> Layers { get; set; }
		public ILayout CurrentLayout { get; set; }
		public IFilterDTO CurrentFilter { get; set; }

		/// <summary>
		/// The image, processing manager, cache manager and image storage each go through
		/// OrThrowIfNull. Layers starts as an empty list, not null.
		/// </summary>
		public PreviewImageDocument(IMiplImage image, IProcessingManager processingManager,
			ICacheManager cacheManager, IImageStorage imageStorage, CancellationToken cancellationToken)
		{
			this.Original = image.OrThrowIfNull(nameof(image));

			ProcessingManager = processingManager.OrThrowIfNull(nameof(processingManager));
			CacheManager = cacheManager.OrThrowIfNull(nameof(cacheManager));
			ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));

			// Ties the document's lifetime to processing: once every processing stops, the
			// document releases its resources without waiting for Dispose.
			ProcessingManager.AllProcessingsStopped += CleanDocument;

			_externalCancellationToken = cancellationToken;
			NumberGeneratorService = new Common.Core.Services.NumberGeneratorService();

			Layers = new List<ILayer>();
		}

		/// <summary>
		/// Can run twice, from the event and from Dispose. The null check disposes the processing
		/// manager only once, and the later nulling and clearing repeat harmlessly. Afterwards
		/// ImageStorage is null, which PresetProcessingData treats as a reason to drop a preview.
		/// </summary>
		public void CleanDocument()
		{
			if (ProcessingManager != null)
			{
				ProcessingManager.Dispose();
				ProcessingManager = null;
			}

			ImageStorage = null;
			CacheManager = null;
			Original = null;
			Layers.Clear();
		}

		/// <summary>
		/// A preview is never treated as modified, so save prompts based on this never trigger.
		/// </summary>
		public bool GetUnsavedChangesPresent()
		{
			return false;
		}

		public void SetSaveCheckPoint()
		{
		}

		public void Dispose()
		{
			CleanDocument();
		}
	}
}
