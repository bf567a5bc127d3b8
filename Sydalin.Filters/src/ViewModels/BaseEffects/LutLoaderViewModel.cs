/*
 * Shows the LUT chosen for a filter and lets the user pick a .cube or .3dl file. The file name
 * without extension is stored as the effect's info and the full path as its value.
 */
using System.IO;
using Common.Files.Helpers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// The colour table (LUT file) of a LUT filter: its name, and the command that loads another.
    /// </summary>
    public class LutLoaderViewModel : ObservableItem
    {
        /// <summary>
        /// Windows Forms filter syntax: a label, then semicolon-separated patterns.
        /// </summary>
        private const string LutFilesFilter = "LUT |*.cube;*.3dl";

        private readonly OptionalDataModel<string> _model;
        private DelegateCommand _loadLutCommand;

        public LutLoaderViewModel(OptionalDataModel<string> model, bool isPresetsVisible)
        {
            _model = model;
            IsPresetsVisible = isPresetsVisible;
            _model.ValueChanged += Reset;
        }

        public bool IsPresetsVisible { get; }

        /// <summary>
        /// Until a file is chosen the info is empty and the translated prompt serves as the title.
        /// </summary>
        public string Title => string.IsNullOrEmpty(_model.OptionalDataInfo) ? "Load LUT".Translate() : _model.OptionalDataInfo;

        public DelegateCommand LoadLutCommand => _loadLutCommand ?? (_loadLutCommand = new DelegateCommand(LoadLut));

        public void Reset()
        {
            RaisePropertyChanged(nameof(Title));
        }

        private void LoadLut()
        {
            using (var dialog = FileDialogHelper.CreateLoadDialog(LutFilesFilter))
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // Stored before the value, so any ValueChanged raised by UpdateValue reaches Reset
                // with the new title already in place.
                _model.SetOptionalDataInfo(Path.GetFileNameWithoutExtension(dialog.FileName));
                _model.UpdateValue(dialog.FileName);
            }
        }
    }
}
