using Common.MVVM;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.ImportImagesDialog.ViewModels
{
    /// <summary>
    /// A folder the images can be imported into, with its depth in the library's tree (1 for a
    /// folder right under All Photos).
    /// </summary>
    public class NodeItemViewModel : ObservableItem
    {
        public NodeItemViewModel(FolderNodeModel folder, int level)
        {
            Folder = folder;
            Level = level;
        }

        public FolderNodeModel Folder { get; }

        public int Level { get; }

        /// <summary>
        /// The folder's name indented by its depth.
        /// </summary>
        public string Name => new string(' ', (Level - 1) * 4) + Folder.Name;
    }
}
