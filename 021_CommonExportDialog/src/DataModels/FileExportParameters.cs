/*
 * Pairs one image's information provider with the export settings used for it, as one item of the
 * batch that ExportDialogModel.ExportImages reads entry by entry.
 */
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.Extensions;
using Common.MVVM;

namespace Common.ExportDialog.DataModels
{
    public class FileExportParameters : ObservableItem
    {
        private IExportInformationProvider _infoProvider;
        private ExportParameters _parameters;

        public IExportInformationProvider InfoProvider
        {
            get { return _infoProvider; }
            set
            {
                _infoProvider = value;
                RaisePropertyChanged();
            }
        }

        public ExportParameters Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only the constructor passes its arguments through OrThrowIfNull. The property setters
        /// store whatever they are given and raise change notification on every assignment, even of
        /// the same value.
        /// </summary>
        public FileExportParameters(IExportInformationProvider infoProvider, ExportParameters parameters)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            _parameters = parameters.OrThrowIfNull(nameof(parameters));
        }
    }
}
