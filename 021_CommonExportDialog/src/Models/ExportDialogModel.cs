/*
 * Runs image exports for the export dialog and for plugin calls, one at a time or as a batch. Each
 * export first applies the format's extension and lets ExportPathValidator approve or rewrite the
 * target path. It then publishes a blocking progress view with a fresh cancellation source, gets
 * the layer and export managers off the calling thread and hands them to ImageExporter. Afterwards
 * the parameters are saved to CommonSettings, and HideProgress and ExportFinished are published
 * through the Prism event aggregator. The validator lives as long as the model, so an overwrite
 * choice made for one file applies to every later file this instance exports.
 */
using System;
using System.Collections.Generic;
using Size = System.Drawing.Size;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.Core.Containers;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.ExportDialog.DataModels;
using Common.ExportDialog.Helpers;
using Common.Files.Export;
using Common.Infrastructure.DataModels;
using Common.Plugin;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM.Extensions;
using Common.OverwriteDialog.Enums;
using Common.Settings;
using Prism.Events;

namespace Common.ExportDialog.Models
{
    /// <summary>
    /// Provides functionality to export image using provided parameters.
    /// </summary>
    public class ExportDialogModel
    {
        /// <summary>
        /// Optional: it is null when the model is built without one, and every use goes through the
        /// null-conditional operator.
        /// </summary>
        private readonly IExportCallback _exportCallback;
        private readonly IEventAggregator _eventAggregator;

        private readonly IPluginManager _pluginManager;
        private readonly ExportPathValidator _pathValidator;
        private readonly ImageExporter _imageExporter;

        public Func<bool> RequestOverwrite;
        /// <summary>
        /// Replaced at the start of each export and handed to the progress view shown for that
        /// export.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public ExportDialogModel(IExportCallback exportCallback = null)
        {
            _exportCallback = exportCallback;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            _pathValidator = CreatePathValidator(_pluginManager.IsPluginMode);
            _imageExporter = new ImageExporter();
            Init();
        }

        /// <summary>
        /// In plugin mode the validator starts from an always-overwrite answer, so an existing
        /// target is overwritten rather than asked about. Otherwise it starts from Ask.
        /// </summary>
        private static ExportPathValidator CreatePathValidator(bool isPluginMode)
        {
            FileOverwriteEnum defaultDialogResult = isPluginMode
                ? FileOverwriteEnum.AlwaysOverwrite
                : FileOverwriteEnum.Ask;

            return new ExportPathValidator(defaultDialogResult);
        }

        /// <summary>
        /// Determines the initial file path for the final exported image,
        /// depending on the value of the IPluginManager.IsPluginMode property.
        /// IsPluginMode = true:  It returns the padt to the original image.
        /// IsPluginMode = false: It returns the last path from the json setting.
        /// </summary>
        public string GetFilePath(IExportInformationProvider infoProvider)
        {
            if (infoProvider == null)
            {
                throw new ArgumentNullException(nameof(infoProvider));
            }

            string resultPath;

            if (_pluginManager.IsPluginMode)
            {
                resultPath = infoProvider.OriginalImagePath;
            }
            else
            {
                var lastExportFilePath = CommonSettings.Instance.ExportParameters.ExportFilePath;
                // Outside plugin mode the folder of the last saved export is reused while it still
                // exists, else the fallback folder is used, and the name always gets .jpg. For
                // example, a last path of exports\old.png with ExportFileName photo.tif gives
                // exports\photo.jpg.
                var directory = string.IsNullOrEmpty(lastExportFilePath)
                                    || !Directory.Exists(Path.GetDirectoryName(lastExportFilePath))
                                        ? ExportParameters.GetFallbackDirectory()
                                        : Path.GetDirectoryName(lastExportFilePath);
                var exportFileName = Path.GetFileNameWithoutExtension(infoProvider.ExportFileName) + ".jpg";

                resultPath = Path.Combine(directory, exportFileName);
            }

            return resultPath;
        }

        /// <summary>
        /// Takes the original pixel size from the provider. ExportImagePlugin builds its plugin
        /// parameters from this size.
        /// </summary>
        public Size GetImageSize(IExportInformationProvider infoProvider)
        {
            if (infoProvider == null)
            {
                throw new ArgumentNullException(nameof(infoProvider));
            }

            int width = infoProvider.OriginalImageWidth;
            int height = infoProvider.OriginalImageHeight;

            return new Size(width, height);
        }

        /// <summary>
        /// Publishes only a cancelled result; no HideProgress is published here.
        /// </summary>
        public void CloseDialog()
        {
            RaiseExportFinished(ExportResultEnum.CancelledByUser);
        }

        /// <summary>
        /// The order matters. The extension is applied before validation so that the overwrite
        /// check looks at the real target. The validator may return a different path (keep both),
        /// and that path then replaces ExportFilePath.
        /// </summary>
        public async Task ExportImage(IExportInformationProvider infoProvider, ExportParameters parameters, bool isPluginMode)
        {
            infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            parameters = parameters.OrThrowIfNull(nameof(parameters));

            string filePath = ImageExporter.ApplyExtension(parameters.ExportFilePath, parameters.FileFormat);
            bool canExport = _pathValidator.ValidateExportPath(filePath, out filePath);

            // A skipped file returns before any progress view is shown, so no ExportFinished is
            // published for it.
            if (!canExport)
            {
                return;
            }

            _cancellationTokenSource = new CancellationTokenSource();
            ShowProgress(_cancellationTokenSource);

            parameters.ExportFilePath = filePath;
            parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;
            // The finally block saves the parameters and publishes HideProgress and an Ok result
            // even when the export is cancelled or throws. Cancellation is swallowed; other
            // exceptions propagate after the finally block.
            try
            {
                await ExportImageAsync(infoProvider, parameters, _cancellationTokenSource.Token, isPluginMode);

                // The checkpoint is set only after the export has finished.
                infoProvider.SetSaveCheckPoint();
            }
            catch (OperationCanceledException)
            {
                // Ignored
            }
            finally
            {
                CommonSettings.Instance.SaveExportParameters(parameters);
                RaiseExportFinishedEvents();
            }
        }

        /// <summary>
        /// The provider is disposed when the using block ends. After the first
        /// ConfigureAwait(false), the rest of the method, including the callbacks and the plugin
        /// import, may run on a thread-pool thread.
        /// </summary>
        private async Task ExportImageAsync(IExportInformationProvider infoProvider,
            ExportParameters parameters, CancellationToken token, bool isPluginMode)
        {
            string exportedImagePath = null;

            _exportCallback?.OnExportStarted(parameters.ExportFilePath);

            using (infoProvider)
            {
                ICommonLayersManager layersManager = null;
                IExportManager exportManager = null;

                // The managers are fetched on a thread-pool thread. The token stops this work only
                // if it is cancelled before the work starts.
                await Task.Run(() =>
                {
                    layersManager = infoProvider.GetLayersManager();
                    exportManager = infoProvider.GetExportManager();
                }, token).ConfigureAwait(false);

                // When the provider is not constructed, nothing is exported and OnExportFinished
                // receives null.
                if (infoProvider.IsConstructed)
                {
                    await _imageExporter
                          .Export(parameters, token, layersManager, exportManager, infoProvider.Document)
                          .ConfigureAwait(false);

                    exportedImagePath = parameters.ExportFilePath;
                }

                // Plugin mode imports the file at ExportFilePath back through the plugin manager.
                if (isPluginMode)
                {
                    _pluginManager.ImportImage(parameters.ExportFilePath);
                }
            }

            _exportCallback?.OnExportFinished(exportedImagePath);
        }

        /// <summary>
        /// Shows one progress view that counts all items and advances it by one per item, skipped
        /// items included. Files are exported one after another on the same token. An
        /// OperationCanceledException from any item ends the whole loop.
        /// </summary>
        public async Task ExportImages(List<FileExportParameters> fileExportParameters)
        {
            // A list without items returns before any progress view is shown or any event is
            // published.
            if (!fileExportParameters.HasItems())
            {
                return;
            }

            _cancellationTokenSource = new CancellationTokenSource();
            ExportProgressReporter reporter = ShowProgress(_cancellationTokenSource, fileExportParameters.Count);

            var token = _cancellationTokenSource.Token;
            try
            {
                foreach (FileExportParameters file in fileExportParameters)
                {
                    ExportParameters param = file.Parameters;
                    IExportInformationProvider infoProv = file.InfoProvider;

                    string filePath = ImageExporter.ApplyExtension(param.ExportFilePath, param.FileFormat);
                    bool canExport = _pathValidator.ValidateExportPath(filePath, out filePath);

                    if (canExport)
                    {
                        param.ExportFilePath = filePath;
                        param.FlipRotateInfo = infoProv.FlipRotateInfo;
                        await ExportImageAsync(infoProv, param, token, false);
                    }

                    reporter.ReportProgress(1);
                }
            }
            catch (OperationCanceledException)
            {
                // Ignored
            }

            // The settings receive the parameters of the first item in the list.
            ExportParameters lastParam = fileExportParameters.First().Parameters;
            CommonSettings.Instance.SaveExportParameters(lastParam);

            // A batch the user cancelled is reported as cancelled, not as done.
            if (token.IsCancellationRequested)
            {
                RaiseHideProgress();
                RaiseExportFinished(ExportResultEnum.CancelledByUser);
                return;
            }

            RaiseExportFinishedEvents();
        }

        /// <summary>
        /// The path is chosen in this order. The plugin manager's ResultPath is used when it is
        /// set. Otherwise GetFilePath is used; unless an external editor is in use, the extension
        /// is then replaced by .tif, and if that file exists and no temp folder is wanted, a
        /// numbered name from GetNewFilePath is taken.
        /// </summary>
        public async Task<string> ExportImagePlugin(IExportInformationProvider infoProvider, bool useTempFolder = false)
        {
            if (infoProvider == null)
            {
                throw new ArgumentNullException(nameof(infoProvider));
            }

            ExportParameters parameters = ExportParameters.GetPluginParameters(GetImageSize(infoProvider));

            parameters.FilePathOriginalMiddle = infoProvider.OriginalImagePath;

            string filePath;

             filePath = _pluginManager.ResultPath;

            if (string.IsNullOrEmpty(_pluginManager.ResultPath))
            {
                filePath = GetFilePath(infoProvider);

                if(!PluginHelper.Instance.IsExternalEditor)
                {
                    var extension = Path.GetExtension(filePath);
                    filePath = filePath.Replace(extension, ".tif");

                    extension = Path.GetExtension(filePath);
                    if (File.Exists(filePath) && !useTempFolder)
                    {
                        filePath = GetNewFilePath(filePath.Replace(extension, ""), extension);
                    }
                }                         
            }

            // With useTempFolder, only the file name is kept and placed in the system temp folder.
            // An older file there is deleted first; a failed delete is only logged, and the export
            // then meets the existing file.
            if (useTempFolder)
            {
                filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));

                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        Log.Warning(ex);
                    }
                }
            }

            parameters.ExportFilePath = filePath;
            // The format follows from the final path's extension, so it is set only after every
            // path rewrite.
            parameters.FileFormat = ExportParameters.GetPluginFileFormat(filePath);
            parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;

            // Passes isPluginMode as true, so the exported file is also imported through the
            // plugin manager.
            await ExportImage(infoProvider, parameters, true);

            return filePath;
        }

        /// <summary>
        /// The same item count goes to both the progress info and the reporter. ExportImages passes
        /// its list size, and single exports use the default of 1.
        /// </summary>
        public ExportProgressReporter ShowProgress(CancellationTokenSource token, int itemsCount = 1)
        {
            var progressInfo = new BlockingProgressInfo(Localizer.Helpers.TranslatorExtension.Translate("Exporting"),
                                                        false,
                                                        token);

            progressInfo.SetTotalItems(itemsCount);

            var progressReporter = new ExportProgressReporter(progressInfo);
            progressReporter.SetTotalCount(itemsCount);

            _eventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);

            // An empty synchronous dispatcher call below the render priority flushes pending UI
            // work, so the progress view is shown before the export starts (at the default Send
            // priority it would run at once and flush nothing).
            Application.Current?.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            return progressReporter;
        }


        public void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void Init()
        {
        }

        /// <summary>
        /// Cancels the current export's token, then publishes HideProgress and an Ok result.
        /// </summary>
        private void OnExportCancelled()
        {
            _cancellationTokenSource?.Cancel();
            RaiseExportFinishedEvents();
        }

        /// <summary>
        /// Returns the first free name among path_0, path_1 and so on. For example, with
        /// photo_0.tif taken and photo_1.tif free, it returns photo_1.tif.
        /// </summary>
        private string GetNewFilePath(string path, string extension)
        {
            int index = 0;
            string newFileName = $"{path}_{index}{extension}";

            while (File.Exists(newFileName))
            {
                newFileName = $"{path}_{index}{extension}";
                index++;
            }

            return newFileName;
        }

        /// <summary>
        /// Publishes HideProgress first, then an Ok result.
        /// </summary>
        private void RaiseExportFinishedEvents()
        {
            RaiseHideProgress();
            RaiseExportFinished(ExportResultEnum.Ok);
        }

        private void RaiseExportFinished(ExportResultEnum exportResult)
        {
            _eventAggregator.GetEvent<ExportFinished>().Publish(exportResult);
        }
    }
}
