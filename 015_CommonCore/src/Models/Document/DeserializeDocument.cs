/*
 * Loads a saved image document from its main plist file and rebuilds its undo history. The root
 * dictionary is read first and its cached texture names are registered with the cache manager.
 * Document info is filled in, then a type-specific deserializer loads the initial image. After
 * that the history steps are rebuilt and one saved step is applied. The two public entry points
 * differ only in how the initial image is loaded. Every outcome goes back through the result
 * factory: cancellation propagates, and any other exception is logged and becomes a ParsingError
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels.History;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
	/// <summary>
	/// Stateless apart from its constructor-built converter, so one instance can serve several
	/// loads.
	/// </summary>
	internal class DeserializeDocument
	{
		private readonly IDocumentToManagerArgsConverter _converter;

		public DeserializeDocument()
		{
			_converter = new DocumentToManagerArgsConverter();
		}

		/// <summary>
		/// A null document returns DocumentNotFound without touching the file system; otherwise
		/// document.CacheManager must be set, because its MainFileDocumentPath is read here.
		/// </summary>
		public Task<ILoadDocumentResult<T>> LoadDocumentAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string documentName, ILoadDocumentResultFactory<T> resultFactory,
			IRenderManager renderManager,
			ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken)
			where T : IImageDocument
		{
			ILoadDocumentResult<T> result = resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, string.Empty, default(T));
			if (document == null)
			{
				return Task.FromResult(result);
			}

			// A null root node is not rejected here; ParseDocumentAsync turns it into a
			// DocumentNotFound result.
			var rootNode = PListHelper.GetRootNodeFromFile(document.CacheManager.MainFileDocumentPath);

			return ParseDocumentAsync(document, documentName, deserializeSpecific, resultFactory, rootNode, renderManager, layersManager, uiController, cancellationToken);
		}

		/// <summary>
		/// Same flow as LoadDocumentAsync, but the initial image comes from
		/// LoadInitialPluginSmartAsync with the optional forced original path and name. The root
		/// node is then used only for document info and history, not for the initial load.
		/// </summary>
		public Task<ILoadDocumentResult<T>> LoadDocumentPluginSmartAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
			ILoadDocumentResultFactory<T> resultFactory, IRenderManager renderManager,
			ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken, string forcedOriginalImagePath = "",
			string forcedOriginalImageName = "")
			where T : IImageDocument
		{
			ILoadDocumentResult<T> result = resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, string.Empty, default(T));
			if (document == null)
			{
				return Task.FromResult(result);
			}

			var rootNode = PListHelper.GetRootNodeFromFile(document.CacheManager.MainFileDocumentPath);

			return ParseDocumentPluginSmartAsync(document, deserializeSpecific, resultFactory, rootNode, renderManager, layersManager,
				uiController, cancellationToken, forcedOriginalImagePath, forcedOriginalImageName);
		}

		/// <summary>
		/// Runs in a fixed order: cached names, document info, initial image, history. Cached names
		/// are registered before any image or step is loaded, so the cache manager already holds
		/// them when LoadInitialAsync and the history step load run.
		/// </summary>
		private async Task<ILoadDocumentResult<T>> ParseDocumentAsync<T>(T document, string documentName, IDeserializeSpecific<T> deserializeSpecific,
			ILoadDocumentResultFactory<T> resultFactory,
			DictionaryNode rootNode, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController,
			CancellationToken cancellationToken)
			where T : IImageDocument
		{
			ILoadDocumentResult<T> result = resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, string.Empty, default(T));

			if (rootNode == null || document == null)
			{
				return result;
			}

			try
			{
				PListParseHelper.GetValueBooleanNode(rootNode, "MPdeleteOrigResources");

				var historyNode = PListParseHelper.GetDictionaryNode(rootNode, "MPHistoryDict");

				CreateCachedResourcesCollection(document.CacheManager, historyNode);
				document.DocumentInfo = DocumentInfoParseHelper.SetDocumentInfo(rootNode, document.DocumentInfo);

				// A non-OK initial load is returned as is, and the history is then neither read
				// nor applied.
				result = await deserializeSpecific.LoadInitialAsync(rootNode, document, documentName, renderManager, cancellationToken);
				if (result.ErrorCode != DocumentErrorsEnum.OK)
				{
					return result;
				}

				result = await ParseHistoryStepsAsync(document, resultFactory, deserializeSpecific, historyNode, renderManager, layersManager, uiController,
					cancellationToken);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
				// The exception message travels in the result's error info, and the document slot
				// is left at default.
				result = resultFactory.CreateResult(false, DocumentErrorsEnum.ParsingError, exception.Message, default(T));
			}

			return result;
		}

		/// <summary>
		/// Mirror of ParseDocumentAsync; only the initial-load call differs.
		/// </summary>
		private async Task<ILoadDocumentResult<T>> ParseDocumentPluginSmartAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
			ILoadDocumentResultFactory<T> resultFactory,
			DictionaryNode rootNode, IRenderManager renderManager, ILayersManager layersManager, IUIController uiController,
			CancellationToken cancellationToken,
			string forcedOriginalImagePath, string forcedOriginalImageName)
			where T : IImageDocument
		{
			ILoadDocumentResult<T> result = resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, string.Empty, default(T));
			if (rootNode == null || document == null)
			{
				return result;
			}

			try
			{
				PListParseHelper.GetValueBooleanNode(rootNode, "MPdeleteOrigResources");

				var historyNode = PListParseHelper.GetDictionaryNode(rootNode, "MPHistoryDict");

				CreateCachedResourcesCollection(document.CacheManager, historyNode);
				document.DocumentInfo = DocumentInfoParseHelper.SetDocumentInfo(rootNode, document.DocumentInfo);

				result = await deserializeSpecific.LoadInitialPluginSmartAsync(document, renderManager, cancellationToken, forcedOriginalImagePath,
					forcedOriginalImageName);
				if (result.ErrorCode != DocumentErrorsEnum.OK)
				{
					return result;
				}

				result = await ParseHistoryStepsAsync(document, resultFactory, deserializeSpecific, historyNode, renderManager, layersManager, uiController,
					cancellationToken);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
				result = resultFactory.CreateResult(false, DocumentErrorsEnum.ParsingError, exception.Message, default(T));
			}

			return result;
		}

		/// <summary>
		/// Every entry of cachedTexturesDict maps a cache key to a resource name. A missing
		/// dictionary is skipped. A value that is not a StringNode gives null from the cast, so
		/// reading Value throws, and the caller reports that as ParsingError.
		/// </summary>
		private void CreateCachedResourcesCollection(ICacheManager cacheManager, DictionaryNode node)
		{
			var cachedNode = PListParseHelper.GetDictionaryNode(node, "cachedTexturesDict");
			if (cachedNode == null)
			{
				return;
			}

			foreach (var cachedResource in cachedNode)
			{
				cacheManager.AddLoadingCacheName(cachedResource.Key, ((cachedResource.Value as StringNode)).Value);
			}
		}

		/// <summary>
		/// Builds the step list, picks the step to show, applies that step's file or the default
		/// step, and then hands the full list and the chosen index to the history service.
		/// </summary>
		private async Task<ILoadDocumentResult<T>> ParseHistoryStepsAsync<T>(T document, ILoadDocumentResultFactory<T> resultFactory,
			IDeserializeSpecific<T> deserializeSpecific, DictionaryNode historyNode, IRenderManager renderManager,
			ILayersManager layersManager, IUIController uiController, CancellationToken cancellationToken)
			where T : IImageDocument
		{
			if (document == null)
			{
				return resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, string.Empty, default(T));
			}

			// The saved level is stored as a long and narrowed to int before the range check
			// below.
			var loadingHistoryStep = (int) PListParseHelper.GetValueLongNode(historyNode, "currentLevelOfHistory");
			var historyArray = PListParseHelper.GetArrayNode(historyNode, "historyDicts");
			var historySteps = GetHistorySteps(document, historyArray);
			// An out-of-range saved level falls back to step 0. With no steps at all there is no
			// step file, so the default step below is applied.
			if (loadingHistoryStep < 0 || loadingHistoryStep >= historySteps.Count)
			{
				loadingHistoryStep = 0;
			}

			string path = historySteps.Count > 0 ? document.CacheManager.GetNameHistoryStepFile(historySteps[loadingHistoryStep].Guid) : string.Empty;
			var deserializeHistoryStep = new DeserializeHistoryStep(uiController, layersManager);

			IDeserializeHistoryStepResult historyResult;
			// A step whose file is missing from the cache also falls back to the default step. For
			// example, with 3 steps and a saved level of 5, the level becomes 0; if step 0's file
			// is absent, DefaultStep is applied, but the history is still created with 3 steps at
			// index 0.
			if (File.Exists(path))
			{
				historyResult = await deserializeHistoryStep.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, path,
					cancellationToken, true);
			}
			else
			{
				historyResult = await deserializeHistoryStep.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager,
					document.HistoryService.DefaultStep,
					cancellationToken, true);
			}

			// Called after the step has been applied, whatever the outcome of SetHistoryStep.
			document.HistoryService.CreateHistory(historySteps, loadingHistoryStep);

			// ElementAtOrDefault keeps this log line from throwing when there are no steps; the
			// guid then prints as empty.
			Log.Warning("LoadHistory loadingHistoryStep = " + loadingHistoryStep + " file name =" + historySteps.ElementAtOrDefault(loadingHistoryStep)?.Guid);

			// Success is derived only from the history step's error code; the document is returned
			// either way.
			return resultFactory.CreateResult(historyResult.ErrorCode == DocumentErrorsEnum.OK, historyResult.ErrorCode, historyResult.ErrorInfo,
				document);
		}

		/// <summary>
		/// Each entry's uuid identifies its own step, but a step's name, additional info, crop and
		/// orientation are read from the entry before it. For example, entries A, B, C give step 0
		/// = A with the first-step name, step 1 = B described by A's fields, and step 2 = C
		/// described by B's fields. The last entry's action name is never used. This matches the
		/// layout written by SerializeDocument.
		/// </summary>
		private List<HistoryStepInfo> GetHistorySteps<T>(T document, ArrayNode historyArray)
			where T : IImageDocument
		{
			var historySteps = new List<HistoryStepInfo>();
			// A null or empty array yields an empty list, which ParseHistoryStepsAsync handles
			// with the default step.
			if (historyArray == null || historyArray.Count == 0)
			{
				return historySteps;
			}

			var firstStep = CreateHistoryStepInfoForFirstStep(document, historyArray);
			if (firstStep == null)
			{
				return historySteps;
			}

			historySteps.Add(firstStep);
			var stateParser = new StateParserModel();
			for (var step = 1; step < historyArray.Count; step++)
			{
				string guid = PListParseHelper.GetValueStringNode(historyArray[step] as DictionaryNode, "uuid");
				string stepInfo = PListParseHelper.GetValueStringNode(historyArray[step - 1] as DictionaryNode, "additionalInfo");
				string name = PListParseHelper.GetValueStringNode(historyArray[step - 1] as DictionaryNode, "actionName");
				var cropData = PListParseHelper.GetDictionaryNode(historyArray[step - 1] as DictionaryNode, "CropDescription");

				var orientation = stateParser.GetImageOrientation(historyArray[step - 1] as DictionaryNode);
				// The crop dictionary is kept as a serialized string rather than a node.
				var cropDataXml = PListHelper.ConvertNodeToString(cropData);
				var path = document.CacheManager.GetNameHistoryStepFile(guid);
				// Each step's resources list the files that the cache manager resolves for that
				// step's file path.
				var data = new HistoryStepInfo(guid, name, stepInfo,
					new ResourcesInfo(document.ImagePath, CachedFilesParseHelper.GetCachedFilesNames(path, document.CacheManager)), cropDataXml, orientation,
					"", false);

				historySteps.Add(data);
			}

			return historySteps;
		}

		/// <summary>
		/// The first step takes no name or info from the file. It gets LoadDocumentStepName when it
		/// is the only entry and FirstStepName otherwise, empty crop data, ORIENT_TOPLEFT
		/// orientation, and true for the final flag, where later steps get false.
		/// </summary>
		private HistoryStepInfo CreateHistoryStepInfoForFirstStep<T>(T document, ArrayNode historyArray)
			where T : IImageDocument
		{
			var firstStepName = historyArray.Count == 1 ? document.HistoryService.LoadDocumentStepName : Common.Core.Models.History.HistoryService.FirstStepName;

			var guid = PListParseHelper.GetValueStringNode(historyArray[0] as DictionaryNode, "uuid");
			var path = document.CacheManager.GetNameHistoryStepFile(guid);

			var firstStep = new HistoryStepInfo(guid, firstStepName, string.Empty,
				new ResourcesInfo(document.ImagePath, CachedFilesParseHelper.GetCachedFilesNames(path, document.CacheManager)), string.Empty,
				ImageOrientationEnum.ORIENT_TOPLEFT, string.Empty, true);
			return firstStep;
		}
	}
}
