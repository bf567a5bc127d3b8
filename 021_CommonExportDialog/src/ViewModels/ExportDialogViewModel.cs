using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Files.Export;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.Plugin;
using Common.Settings;
using Prism.Commands;
using static Common.Infrastructure.Events.ExportEvents;
using Size = System.Drawing.Size;

namespace Common.ExportDialog.ViewModels
{
    /// <summary>
    /// The export dialog: format, JPEG quality, size, sharpening and destination, Export and
    /// Cancel. One image is written to the file chosen; a batch writes each of its images into the
    /// folder chosen, under the image's own name. The dialog closes when the export starts.
    /// </summary>
    public class ExportDialogViewModel : ObservableItem
    {
        private readonly ExportDialogModel _model = new ExportDialogModel();
        private readonly IExportInformationProvider _infoProvider;
        private readonly Func<ExportParameters, Task> _exportImages;
        private FileFormats _fileFormat;
        private ResizeTypes _resizeType;
        private DelegateCommand _exportCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _applyExtraPluginCommand;

        /// <summary>
        /// One image, to the file the last export's folder and the image's name give.
        /// </summary>
        public ExportDialogViewModel(IExportInformationProvider infoProvider)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            Size size = _model.GetImageSize(infoProvider);
            Resize = new ResizeParametersViewModel(size.Width, size.Height);
            Init(_model.GetFilePath(infoProvider), size);
        }

        /// <summary>
        /// A batch: the images' export is handed the parameters chosen, with the folder as the path.
        /// </summary>
        public ExportDialogViewModel(string folder, Func<ExportParameters, Task> exportImages)
        {
            _exportImages = exportImages.OrThrowIfNull(nameof(exportImages));
            Resize = new ResizeParametersViewModel();
            Init(folder, Size.Empty);
        }

        public IEnumerable<FileFormats> FileFormats => Enum.GetValues(typeof(FileFormats)).Cast<FileFormats>();

        public IEnumerable<ResizeTypes> ResizeTypes => Enum.GetValues(typeof(ResizeTypes)).Cast<ResizeTypes>();

        public IEnumerable<SharpenTypes> SharpenTypes => Enum.GetValues(typeof(SharpenTypes)).Cast<SharpenTypes>();

        public ResizeParametersViewModel Resize { get; }

        public ParametersVisibilityViewModel Visibility { get; } = new ParametersVisibilityViewModel();

        public FileFormats FileFormat
        {
            get => _fileFormat;
            set
            {
                _fileFormat = value;
                Visibility.SetFormat(value);
                RaisePropertyChanged();
            }
        }

        public ResizeTypes ResizeType
        {
            get => _resizeType;
            set
            {
                _resizeType = value;
                Resize.SetResize(value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// JPEG quality, 20 to 100 (the dialog's slider goes through SliderValueToQualityConverter).
        /// </summary>
        public double Quality { get; set; }

        public SharpenTypes SharpenType { get; set; }

        /// <summary>
        /// The file of one image, the folder of a batch.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The host's filters (the recent ones first) that Apply Filter runs on the image; the result
        /// comes back as a layer above the current one. None for a batch.
        /// </summary>
        public IEnumerable<string> ExtraPlugins => _infoProvider == null
            ? Enumerable.Empty<string>()
            : PluginManager.Instance.GetExtraPsPluginsRecent().Concat(PluginManager.Instance.GetExtraPsPluginsPrimary())
                .Concat(PluginManager.Instance.GetExtraPsPluginsSecondary()).Distinct().ToList();

        public string SelectedExtraPlugin { get; set; }

        public DelegateCommand ExportCommand =>
            _exportCommand ?? (_exportCommand = new DelegateCommand(() => ExportAsync().DontAwait(), Resize.CanExport));

        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(Cancel));

        public DelegateCommand ApplyExtraPluginCommand => _applyExtraPluginCommand
            ?? (_applyExtraPluginCommand = new DelegateCommand(() => ApplyExtraPluginAsync().DontAwait()));

        /// <summary>
        /// Closes the dialog and exports with the values chosen; these become the next dialog's.
        /// </summary>
        public Task ExportAsync()
        {
            CloseDialog();
            var parameters = new ExportParameters
            {
                ExportFilePath = FilePath,
                FileFormat = FileFormat,
                Quality = (int)Quality,
                ResizeType = ResizeType,
                Width = Resize.Width,
                Height = Resize.Height,
                EdgeSize = Resize.EdgeSize,
                SharpenType = SharpenType,
            };
            return _infoProvider == null ? _exportImages(parameters) : _model.ExportImage(_infoProvider, parameters, false);
        }

        public Task ApplyExtraPluginAsync()
        {
            if (string.IsNullOrEmpty(SelectedExtraPlugin))
            {
                return Task.CompletedTask;
            }

            CloseDialog();
            return new ExtraPluginModel(_infoProvider).ExportToExtraPlugin(SelectedExtraPlugin, null, CancellationToken.None);
        }

        private void Cancel()
        {
            _model.CloseDialog();
            CloseDialog();
        }

        private static void CloseDialog()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<CloseExportDialog>().Publish();
        }

        private void Init(string filePath, Size size)
        {
            ExportParameters last = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters, size);
            Visibility.IsSingleImageParametersVisible = _infoProvider != null;
            FilePath = filePath;
            FileFormat = last.FileFormat;
            Quality = last.Quality;
            SharpenType = last.SharpenType;
            ResizeType = last.ResizeType;
            Resize.SizeChanged = () => ExportCommand.RaiseCanExecuteChanged();
        }
    }
}
