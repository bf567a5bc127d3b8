using Prism.Commands;

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
	public partial class LayersTabViewModel
	{
		/// <summary>
		/// Starts the transform tool on the current layer, through the shared tool command.
		/// </summary>
		public DelegateCommand TransformToolsModeCommand =>
			_transformToolsModeCommand ?? (_transformToolsModeCommand = new DelegateCommand(TransformToolsModeExecute, CanTransformToolsModeExecute));

		private void TransformToolsModeExecute()
		{
			_mediatorContainer.ToolsCommands.Transform.Execute();
		}
	}
}
