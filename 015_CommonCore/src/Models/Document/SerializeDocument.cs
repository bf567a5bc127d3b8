/*
 * Writes a document to its main plist file in XML form. The file holds the bundle info, a history
 * dictionary, two boolean flags, and whatever the document's serialize-specific part adds. While
 * building the nodes it also adds the needed cache file names to the cache manager's temporary
 * collection. The history layout is the one DeserializeDocument reads back: record i holds step
 * i's uuid with step i+1's action name, and a final force-save record holds the last step's uuid.
 */
using System;
using System.Linq;
using System.IO;
using Common.Core.DataModels.History;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
	internal class SerializeDocument
	{
		/// <summary>
		/// Action name for the closing record, which has no following step to describe.
		/// </summary>
		private const string _forceSaveActionName = "--FORCE SAVE--";
		private IImageDocument _document;

		internal SerializeDocument(IImageDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			_document = document;
		}

		/// <summary>
		/// Returns false after logging any exception, including failures while building the nodes
		/// or writing the file. When isHistorySave is false, only the current step is written.
		/// </summary>
		public bool SaveDocument(bool isHistorySave = true, bool saveOriginalImage = true)
		{
			try
			{
				_document.CacheManager.CleanCacheBeforeSave();
				// The nodes are built before the old file is deleted, so an exception here leaves
				// the previous file in place.
				var documentRootNode = Serialize(isHistorySave, saveOriginalImage);

				var documentPath = _document.CacheManager.MainFileDocumentPath;
				if (File.Exists(documentPath))
				{
					// The existing file is deleted first because FileMode.OpenOrCreate does not
					// truncate, and a longer old file would otherwise leave trailing bytes after
					// the new XML.
					File.Delete(documentPath);
				}

				var saveFolder = Path.GetDirectoryName(documentPath);
				if (!Directory.Exists(saveFolder))
				{
					Directory.CreateDirectory(saveFolder);
				}

				using (var file = File.Open(_document.CacheManager.MainFileDocumentPath, FileMode.OpenOrCreate))
				{
					PList.Save(documentRootNode, file, PListFormat.Xml);
				}
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Both MPSaveHistoryToDocument and MPdeleteOrigResources are always written as false.
		/// </summary>
		private DictionaryNode Serialize(bool isHistorySave, bool saveOriginalImage = true)
		{
			var info = _document.DocumentInfo;

			var documentDataNode =
				new DictionaryNode
				{
					{"CFBundleIdentifier", new StringNode(info.CFBundleIdentifier)},
					{"CFBundleInfoDictionaryVersion", new StringNode(info.CFBundleInfoDictionaryVersion)},
					{"CFBundleName", new StringNode(info.CFBundleName)},
					{"CFBundlePackageType", new StringNode(info.CFBundlePackageType)},
					{"CFBundleShortVersionString", new StringNode(info.CFBundleShortVersionString)},
					{"CFBundleVersion", new StringNode(info.CFBundleVersion)},
					{"DocumentVersion", new StringNode(info.DocumentVersion)},
					{"MPHistoryDict", GetHistoryDict(isHistorySave, saveOriginalImage)},
					{"MPMainBundleIdentifier", new StringNode(info.MPMainBundleIdentifier)},
					{"MPSaveHistoryToDocument", new BooleanNode(false)},
					{"MPdeleteOrigResources", new BooleanNode(false)}
				};

			SerializeSpecifice(documentDataNode, saveOriginalImage);

			return documentDataNode;
		}

		/// <summary>
		/// Lets the document-specific serializer add its own keys, then registers the files it
		/// reports in the temporary collection.
		/// </summary>
		private void SerializeSpecifice(DictionaryNode node, bool saveOriginalImage = true)
		{
			var serializeSpecific = _document.SerializeSpecific;

			serializeSpecific.AdditionData(node, saveOriginalImage);

			_document.CacheManager.AddToTemporaryCollection(serializeSpecific.CachedFilesNames);
		}

		private DictionaryNode GetHistoryDict(bool isHistorySave, bool saveOriginalImage)
		{
			var array = isHistorySave ? SerializeHistorySteps(saveOriginalImage) : SerializeOnlyCurrent(saveOriginalImage);
			// With only the current step saved there is a single record, so the level is 0.
			var currentLevel = isHistorySave ? _document.HistoryService.GetIndexOfCurrentHistoryStep() : 0;
			var historyDataNode = new DictionaryNode
			{
				{"cachedTexturesDict", SerializeCachedResourcesCollection()},
				{"currentLevelOfHistory", new IntegerNode(currentLevel)},
				{"historyDicts", array}
			};

			return historyDataNode;
		}

		private DictionaryNode SerializeCachedResourcesCollection()
		{
			var node = new DictionaryNode();
			foreach (var cacheInfo in _document.CacheManager.CachedCollectionList)
			{
				node.Add(cacheInfo.Key, new StringNode(cacheInfo.ResourceName));
			}

			return node;
		}

		/// <summary>
		/// Writes a single force-save record that carries the current step's uuid. The index from
		/// GetIndexOfCurrentHistoryStep is applied to the reversed history list.
		/// </summary>
		private ArrayNode SerializeOnlyCurrent(bool saveOriginalImage)
		{
			var historyList = _document.HistoryService.GetHistoryList().Reverse().OfType<HistoryStepInfo>().ToList();
			var currentIndex = _document.HistoryService.GetIndexOfCurrentHistoryStep();
			var currentHistoryStep = historyList[currentIndex];

			var forceSaveRecord = new DictionaryNode
			{
				{"actionName", new StringNode(_forceSaveActionName)},
				{"uuid", new StringNode(currentHistoryStep.Guid)},
			};

			var node = new ArrayNode();
			node.Add(forceSaveRecord);

			if (saveOriginalImage)
			{
				_document.CacheManager.AddToTemporaryCollection(currentHistoryStep.Resources.OriginalFileName);
			}

			// When the original image is not saved, its file name is filtered out of the step's
			// cached files so that it is not kept either.
			var files = !saveOriginalImage
				? (currentHistoryStep.Resources.CachedFilesNames)
					.Where(fileName => fileName != currentHistoryStep.Resources.OriginalFileName)
				: currentHistoryStep.Resources.CachedFilesNames;

			_document.CacheManager.AddToTemporaryCollection(files.ToList());
			return node;
		}

		/// <summary>
		/// Steps S0, S1, S2 give the records {S1 name, S1 info, S0 uuid}, {S2 name, S1 uuid} and
		/// {force save, S2 uuid}. A single step gives only the force-save record. An empty list
		/// fails at the index Count - 1, and SaveDocument then returns false.
		/// </summary>
		private ArrayNode SerializeHistorySteps(bool saveOriginalImage)
		{
			var historyList = _document.HistoryService.GetHistoryList().Reverse().OfType<HistoryStepInfo>().ToList();

			var array = new ArrayNode();
			for (var i = 0; i < historyList.Count - 1; i++)
			{
				var record = new DictionaryNode();
				record.Add("actionName", new StringNode(historyList[i + 1].StepName));
				// additionalInfo is written only when the next step has non-empty info.
				if (!string.IsNullOrEmpty(historyList[i + 1].StepInfo))
				{
					record.Add("additionalInfo", new StringNode(historyList[i + 1].StepInfo));
				}

				record.Add("uuid", new StringNode(historyList[i].Guid));

				array.Add(record);
			}

			var forceSaveRecord = new DictionaryNode
			{
				{"actionName", new StringNode(_forceSaveActionName)},
				{"uuid", new StringNode(historyList[historyList.Count - 1].Guid)},
			};

			array.Add(forceSaveRecord);

			// Keeps the files of every step, not only the current one, each filtered as in
			// SerializeOnlyCurrent.
			historyList.ForEach(step =>
			{
				if (saveOriginalImage)
				{
					_document.CacheManager.AddToTemporaryCollection(step.Resources.OriginalFileName);
				}

				var files = !saveOriginalImage
					? (step.Resources.CachedFilesNames)
						.Where(fileName => fileName != step.Resources.OriginalFileName)
					: step.Resources.CachedFilesNames;

				_document.CacheManager.AddToTemporaryCollection(files.ToList());
			});

			return array;
		}
	}
}
