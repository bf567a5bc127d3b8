using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Core.Models.Export;
using Common.Files.Helpers;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin.DAM.ImportImagesDialog.ViewModels
{
    /// <summary>
    /// The Import Images dialog: image files are chosen and copied into a catalog folder, which is
    /// then catalogued again so the new images join it. A file of the same name already in the
    /// folder is kept as it is.
    /// </summary>
    public class ImportImagesViewModel : ObservableItem
    {
        private readonly IFolderImporter _folderImporter;
        private readonly INodeManager _nodeManager;
        private NodeItemViewModel _selectedFolder;
        private DelegateCommand _addFilesCommand;
        private DelegateCommand _importCommand;

        /// <summary>
        /// Imports into the one folder given.
        /// </summary>
        public ImportImagesViewModel(NodeItemViewModel folder, IFolderImporter folderImporter, INodeManager nodeManager)
            : this(new List<NodeItemViewModel> { folder }, folderImporter, nodeManager)
        {
        }

        /// <summary>
        /// Imports into the folder picked from those given; the first one is picked at the start.
        /// </summary>
        public ImportImagesViewModel(List<NodeItemViewModel> folders, IFolderImporter folderImporter, INodeManager nodeManager)
        {
            _folderImporter = folderImporter;
            _nodeManager = nodeManager;
            Folders = new ObservableCollection<NodeItemViewModel>(folders);
            _selectedFolder = Folders.FirstOrDefault();
            Files.CollectionChanged += (sender, args) => ImportCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Raised when the import is done, for the dialog to close.
        /// </summary>
        public event Action Finished;

        public ObservableCollection<NodeItemViewModel> Folders { get; }

        public NodeItemViewModel SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                if (_selectedFolder != value)
                {
                    _selectedFolder = value;
                    RaisePropertyChanged();
                    ImportCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The image files chosen.
        /// </summary>
        public ObservableCollection<string> Files { get; } = new ObservableCollection<string>();

        public DelegateCommand AddFilesCommand => _addFilesCommand ?? (_addFilesCommand = new DelegateCommand(AddFiles));

        public DelegateCommand ImportCommand => _importCommand ?? (_importCommand = new DelegateCommand(async () => await ImportAsync(), CanImport));

        /// <summary>
        /// Copies the chosen files into the picked folder and catalogs them under it; the library
        /// then shows that folder.
        /// </summary>
        public async Task ImportAsync()
        {
            if (!CanImport())
            {
                return;
            }

            FolderNodeModel folder = SelectedFolder.Folder;
            var progressInfo = new ProgressInfo(TranslatorExtension.Translate("Importing"), true);
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);
            try
            {
                List<string> files = Files.ToList();
                await Task.Run(() => CopyFiles(files, folder.FolderPath));
                var parentFolder = folder.Parent as FolderNodeModel ?? _nodeManager.RootFolder;
                await _folderImporter.AddNewFolderAsync(new[] { new AddFolderParameters(folder.FolderPath, parentFolder, false, true, false, true) },
                    new ExportProgressReporter(progressInfo));
            }
            finally
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Publish();
            }

            Files.Clear();
            Finished?.Invoke();
        }

        private bool CanImport()
        {
            return SelectedFolder?.Folder.FolderPath != null && Files.Count > 0;
        }

        private void AddFiles()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog() })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                foreach (string file in ImageFileTypes.GetCorrectImagePaths(dialog.FileNames).Where(file => !Files.Contains(file)))
                {
                    Files.Add(file);
                }
            }
        }

        private static void CopyFiles(IEnumerable<string> files, string folderPath)
        {
            foreach (string file in files)
            {
                string target = Path.Combine(folderPath, Path.GetFileName(file));
                if (!File.Exists(target))
                {
                    File.Copy(file, target);
                }
            }
        }
    }
}
