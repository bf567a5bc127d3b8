using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace Common.UserControls.Controls.ViewModels
{
    /// <summary>
    /// The tool buttons of the right panel's tools tab: each starts its tool through the shared
    /// tool commands, so a button and the tool's shortcut do the same.
    /// </summary>
    public class ToolsViewModel : ObservableItem
    {
        public ToolsViewModel()
        {
            var tools = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ToolsCommands;
            CropCommand = tools.Crop.ToDelegateCommand();
            TransformCommand = tools.Transform.ToDelegateCommand();
            CloneStampCommand = tools.CloneNStamp.ToDelegateCommand();
            EraseCommand = tools.Erase.ToDelegateCommand();
        }

        public DelegateCommand CropCommand { get; }

        public DelegateCommand TransformCommand { get; }

        public DelegateCommand CloneStampCommand { get; }

        public DelegateCommand EraseCommand { get; }
    }
}
