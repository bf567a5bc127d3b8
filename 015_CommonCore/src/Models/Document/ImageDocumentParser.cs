/*
 * Reads a saved document's main plist into a DeserializeDocumentResult. DeserializeDocument checks
 * its arguments, loads the root dictionary from the cache manager's main document path and hands
 * it to ParseDocument. ParseDocument registers cached texture names with the cache manager, builds
 * the document info through the factory, resolves the original image path and turns the
 * historyDicts array into HistoryStepInfo objects. Each later step's state file is first rewritten
 * by DocumentStatesValidator, then scanned by CachedFilesParseHelper for the files it uses.
 * Failures other than cancellation become a ParsingError result instead of an exception.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels.History;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Класс для обработки информации загружаемого/сохраняемого файла
    /// </summary>
    internal class ImageDocumentParser
    {
        /// <summary>
        /// Получить историю состояний рабочей области и изображение оригинала
        /// </summary>
        internal IDeserializeDocumentResult DeserializeDocument<T>(ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory)
            where T : IDocumentInfo
        {
            if (cacheManager == null)
            {
                throw new ArgumentNullException(nameof(cacheManager));
            }

            if (infoFactory == null)
            {
                throw new ArgumentNullException(nameof(infoFactory));
            }

            var rootNode = PListHelper.GetRootNodeFromFile(cacheManager.MainFileDocumentPath);
            return ParseDocument(rootNode, cacheManager, infoFactory);
        }

        /// <summary>
        /// Разобрать историю состояний рабочей области
        /// </summary>
        private IDeserializeDocumentResult ParseDocument<T>(
            DictionaryNode rootNode, ICacheManager cacheManager, IDocumentInfoFactory<T> infoFactory)
            where T : IDocumentInfo
        {
            try
            {
                var mpDeleteOrigResources = PListParseHelper.GetValueBooleanNode(rootNode, "MPdeleteOrigResources");

                var historyNode = PListParseHelper.GetDictionaryNode(rootNode, "MPHistoryDict");

                // Runs before the document info, the image key and any step file are resolved, so
                // every name from cachedTexturesDict is already registered with the cache manager
                // when those lookups happen.
                CreateCachedResourcesCollection(cacheManager, historyNode);

                var documentInfo = infoFactory.CreateDocumentInfo(rootNode);

                // The plist stores the active history level as a long; it is narrowed to int for
                // ActiveHistoryStepIndex.
                var lastChangedHistoryIndex = (int)PListParseHelper.GetValueLongNode(historyNode, "currentLevelOfHistory");

                var imageKey = PListParseHelper.GetValueStringNode(rootNode, "MPOriginalImagePath");

                // Если история сохранена на другом устройстве, нам нужно прослушать источники
                var imagePath = cacheManager.GetPathFileByKey(imageKey);
                var historySteps = ParseHistorySteps(cacheManager, historyNode, imagePath);

                // The literal 0 converts implicitly to DocumentErrorsEnum and is the code this
                // method gives a successful parse.
                return new DeserializeDocumentResult(0, string.Empty)
                {
                    DocumentInfo = documentInfo,
                    ActiveHistoryStepIndex = lastChangedHistoryIndex,
                    ImagePath = imagePath,
                    HistorySteps = historySteps,
                    CacheManager = cacheManager
                };
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it reaches the caller instead of being logged and
                // turned into a ParsingError result.
                throw;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                // Any other exception is logged and reported as ParsingError with empty info and
                // none of the partially parsed data.
                return new DeserializeDocumentResult(DocumentErrorsEnum.ParsingError, string.Empty);
            }
        }

        /// <summary>
        /// Создать коллекцию кэшированных имен файлов ресурсов
        /// </summary>
        private void CreateCachedResourcesCollection(ICacheManager cacheManager, DictionaryNode node)
        {
            var cachedImageKeys = PListParseHelper.GetDictionaryNode(node, "cachedTexturesDict");
            if (cachedImageKeys == null)
            {
                return;
            }

            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            foreach (var keyValuePair in cachedImageKeys)
            {
                // The direct cast throws InvalidCastException for a non-string value, which the
                // catch in ParseDocument turns into a ParsingError result.
                cacheManager.AddLoadingCacheName(keyValuePair.Key, ((PListNet.Nodes.StringNode)keyValuePair.Value).Value);
            }
        }

        /// <summary>
        /// Разобрать историю шагов операции
        /// </summary>
        private List<HistoryStepInfo> ParseHistorySteps(ICacheManager cacheManager, DictionaryNode historyNode, string imagePath)
        {
            var historyArray = PListParseHelper.GetArrayNode(historyNode, "historyDicts");
            return GetHistorySteps(cacheManager, historyArray, imagePath);
        }

        /// <summary>
        /// Разобрать файлы истории операции
        /// </summary>
        private List<HistoryStepInfo> GetHistorySteps(ICacheManager cacheManager, ArrayNode historyArray, string imagePath)
        {
            var historySteps = new List<HistoryStepInfo>();

            // A missing or empty historyDicts array gives an empty step list, not an error.
            if (historyArray == null || historyArray.Count == 0)
            {
                return historySteps;
            }

            var firstStep = CreateHistoryStepInfoForFirstStep(cacheManager, historyArray, imagePath);
            if (firstStep == null)
            {
                return historySteps;
            }

            historySteps.Add(firstStep);
            // Step i takes its uuid and state file from entry i but its action name, additional
            // info, crop description and orientation from entry i - 1; with three entries, step 2
            // pairs entry 2's uuid with entry 1's actionName.
            for (var currentStep = 1; currentStep < historyArray.Count; currentStep++)
            {
                var uuid = PListParseHelper.GetValueStringNode(historyArray[currentStep] as DictionaryNode, "uuid");

                var additionalInfo = PListParseHelper.GetValueStringNode(historyArray[currentStep - 1] as DictionaryNode, "additionalInfo");
                var actionName = PListParseHelper.GetValueStringNode(historyArray[currentStep - 1] as DictionaryNode, "actionName");
                var cropDescription = PListHelper.ConvertNodeToString(PListParseHelper.GetDictionaryNode(historyArray[currentStep - 1] as DictionaryNode, "CropDescription"));

                var parser = new StateParserModel();
                var imageOrientation = parser.GetImageOrientation(historyArray[currentStep - 1] as DictionaryNode);

                // The state file is validated and rewritten before CachedFilesParseHelper reads
                // it, so the scan sees the corrected TexturePath and HistoryTextureName entries.
                var pathToStateFile = cacheManager.GetNameHistoryStepFile(uuid);

                // Исправляем шейдер если пути сохранены не правильно
                DocumentStatesValidator.ValidateStates(cacheManager, pathToStateFile);

                // Every step after the first gets the same original image path, an empty string
                // before the last argument and false as the last argument, which only the first
                // step sets to true.
                var historyStep = new HistoryStepInfo(
                    uuid,
                    actionName,
                    additionalInfo,
                    new ResourcesInfo(imagePath, CachedFilesParseHelper.GetCachedFilesNames(pathToStateFile, cacheManager)),
                    cropDescription, imageOrientation, string.Empty, false);

                historySteps.Add(historyStep);
            }

            return historySteps;
        }

        /// <summary>
        /// Создать первый пустой шаг истории
        /// </summary>
        private HistoryStepInfo CreateHistoryStepInfoForFirstStep(ICacheManager cacheManager, ArrayNode historyArray, string imagePath)
        {
            // A history with a single entry labels it as the loaded document; with more entries
            // the first is labelled as the original image, and it always gets top-left
            // orientation.
            var actionName = historyArray.Count == 1 ? LoadDocumentStepName : FirstStepName;
            var uuid = PListParseHelper.GetValueStringNode(historyArray[0] as DictionaryNode, "uuid");
            // Unlike later steps, the first step's state file is not passed through
            // DocumentStatesValidator before its cached files are collected.
            var pathToStateFile = cacheManager.GetNameHistoryStepFile(uuid);

            var firstHistoryStep = new HistoryStepInfo(
                uuid,
                actionName,
                string.Empty,
                new ResourcesInfo(
                    imagePath,
                    CachedFilesParseHelper.GetCachedFilesNames(pathToStateFile, cacheManager)),
                string.Empty,
                ImageOrientationEnum.ORIENT_TOPLEFT,
                string.Empty,
                true);
            return firstHistoryStep;
        }

        #region Fields

        /// <summary>
        /// Translated once per parser instance, while FirstStepName is translated once for the
        /// type.
        /// </summary>
        public readonly string LoadDocumentStepName = TranslatorExtension.Translate("Load document");

        /// <summary>
        /// Имя первого шага в истории действий
        /// </summary>
        public static readonly string FirstStepName = TranslatorExtension.Translate("Original Image");

        #endregion
    }
}
