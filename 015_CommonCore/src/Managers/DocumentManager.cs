/*
 * Drives document save and load. Saving serializes the document into its cache folder and then
 * packs that folder into the target file; loading unpacks the file into the cache folder and then
 * deserializes from it. Each path stops at the first step that fails and reports it as false or as
 * a parsing-error result. A successful save or load sets the document's save checkpoint and its
 * name.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models;
using Common.Core.Models.Document;
using Common.Core.Storages;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Containers.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;
using System.IO.Compression;

namespace Common.Core.Managers
{
	public class DocumentManager : IDocumentManager
	{
		public DocumentManager()
		{
		}

		public bool SaveDocument(string pathToDocument, IImageDocument document)
		{
			// A full save keeps the original image and packs every history step.
			return SaveDocument(pathToDocument, document, true, true);
		}
		
		public bool SaveDocumentPluginSmart(string pathToDocument, IImageDocument document)
		{
			// Leaves out the original image and full history; only the current history step's file
			// is packed.
			return SaveDocument(pathToDocument, document, false, false);
		}

		public async Task<ILoadDocumentResult<T>> LoadDocument<T>(string path, T document, ILoadDocumentResultFactory<T> factory, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken)
			where T : IImageDocument
		{
			// Deserializing reads from the cache folder, so unpacking comes first; a failure
			// yields ParsingError with an empty message and a default document.
			if (!document.CacheManager.LoadDocumentFile(path))
				return factory.CreateResult(false, DocumentErrorsEnum.ParsingError, string.Empty, default(T));

			var tempDocument = new DeserializeDocument();
			var result = await tempDocument.LoadDocumentAsync(document, deserializeSpecific, path, factory, renderManager, layersManager, uiController, cancellationToken);
			if (result.IsSuccess)
			{
				document.SetSaveCheckPoint();
				// The full path becomes the name here, while the plugin-smart load and the save
				// keep only the file name.
				document.Name = path;
			}

			return result;
		}
		
		public async Task<ILoadDocumentResult<T>> LoadDocumentPluginSmart<T>(string path, T document, ILoadDocumentResultFactory<T> factory, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken, string originalImagePath, string originalImageName)
			where T : IImageDocument
		{
			if (!document.CacheManager.LoadDocumentFile(path))
				return factory.CreateResult(false, DocumentErrorsEnum.ParsingError, string.Empty, default(T));

			var tempDocument = new DeserializeDocument();
			var result = await tempDocument.LoadDocumentPluginSmartAsync(document, deserializeSpecific, factory, renderManager, layersManager, uiController, cancellationToken, originalImagePath, originalImageName);
			if (result.IsSuccess)
			{
				document.SetSaveCheckPoint();
				document.Name = Path.GetFileName(path);
			}

			return result;
		}
		
		public IDeserializeDocumentResult DeserializeDocument<T>(string path, ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory)
			where T : IDocumentInfo
		{
			// Unpacks into the given cache manager's folder, not a document's.
			if (!cacheManager.LoadDocumentFile(path))
				return new DeserializeDocumentResult(DocumentErrorsEnum.ParsingError, string.Empty);

			var imageDocumentParser = new ImageDocumentParser();
			return imageDocumentParser.DeserializeDocument(cacheManager, infoFactory);
		}

		static bool SaveDocument(string pathToDocument, IImageDocument document, bool saveOriginalImage, bool saveHistory)
		{
			var serializeDocument = new SerializeDocument(document);
			var result = serializeDocument.SaveDocument(saveHistory, saveOriginalImage);
			if (!result)
				return false;

			// An empty Guid packs every step file; otherwise the current step's Guid limits
			// packing to that one file.
			var singleHistoryGuid = saveHistory ? string.Empty : document.HistoryService.CurrentHistoryStep.Guid;
			result = document.CacheManager.SaveDocumentFile(pathToDocument, singleHistoryGuid);
			if (!result)
				return false;

			// The name and checkpoint change only after both serializing and packing have
			// succeeded.
			document.Name = Path.GetFileName(pathToDocument);
			document.SetSaveCheckPoint();

			return true;
		}
	}
}
