/*
 * Runs an extra plugin on the current image without the plugin's own UI. The image is exported
 * through a fresh ExportDialogModel into the temp folder. The plugin manager applies the plugin to
 * that file and writes the output back over it. The result is then loaded and added as a new layer
 * of the provider's document.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Plugin;
using Unity;
using Size = System.Drawing.Size;

namespace Common.ExportDialog.Models
{
    /// <summary>
    /// Provides functionality to export with a plugin without calling a plugin UI.
    /// For example, if exported image is passed to plugin and resulting image must be layered after the current one
    /// </summary>
    public class ExtraPluginModel
    {
        private readonly IExportInformationProvider _infoProvider;
        private ExportDialogModel _exportDialogModel;

        public Func<bool> RequestOverwrite;

        protected readonly IPluginManager _pluginManager;

        /// <summary>
        /// The provider is held for the model's lifetime and used both for the export and for the
        /// layer insertion.
        /// </summary>
        public ExtraPluginModel(IExportInformationProvider infoProvider)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            _exportDialogModel = new ExportDialogModel();
            _pluginManager = PluginManager.Instance;
        }

        public async Task ExportToExtraPlugin(string pluginTitle, string pluginPath, CancellationToken cancellationToken)
        {
            if (_infoProvider == null)
            {
                return;
            }

            // Returns before any export when the plugin manager handles a primary plugin that is
            // not installed.
            if (_pluginManager.HandleNotInstalledPrimaryPlugin(pluginTitle))
            {
                return;
            }

            // A new model for each call brings a new path validator, so no overwrite answer
            // carries over between calls.
            _exportDialogModel = new ExportDialogModel();
            string path = await _exportDialogModel.ExportImagePlugin(_infoProvider, true);

            var isApplied = ApplyPsPlugin(path, pluginTitle, pluginPath);

            if (isApplied)
            {
                // The cancellation token is not passed to the export; it is used only when loading
                // the image and inserting the layer.
                AddImageLayerAfterCurrent(path, pluginTitle, cancellationToken);
            }
        }

        /// <summary>
        /// A null frame from the plugin leaves the exported file unchanged and skips the layer
        /// step. Otherwise the plugin output overwrites the file at the same path.
        /// </summary>
        private bool ApplyPsPlugin(string path, string pluginTitle, string pluginPath)
        {
            var sourceBitmapFrame = _pluginManager.GetTiffBitmapFrame(path);
            var outputBitmapFrame = _pluginManager.ApplyExtraPsPlugin(sourceBitmapFrame, path, pluginTitle, pluginPath);

            if (outputBitmapFrame == null)
            {
                return false;
            }

            _pluginManager.SaveTiffBitmapFrame(outputBitmapFrame, path);

            return true;
        }

        /// <summary>
        /// The plugin's result comes back as a new image layer named after the plugin, above the
        /// current one.
        /// </summary>
        private void AddImageLayerAfterCurrent(string path, string pluginTitle, CancellationToken cancellationToken)
        {
            var document = _infoProvider.Document;
            if (document == null)
            {
                return;
            }

            var image = IOContainer.Instance.Resolve<IImageLoader>().LoadImage(path, Size.Empty, cancellationToken, false);
            document.LayersService.AddImageLayerAfterCurrent(document, image, pluginTitle, path, cancellationToken);
        }

    }
}
