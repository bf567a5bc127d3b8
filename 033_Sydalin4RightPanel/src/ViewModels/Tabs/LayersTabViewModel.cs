/*
 * Adapts the layers view model as the Layers tab. At construction it hands the given document to
 * the layers model, gets the shared command mediator and creates a tools-mode model. The
 * load-state and tool-mode callbacks of that model make TransformToolsModeCommand check again
 * whether it can run. The command can run only while no preview is loading and the mediator's
 * Transform command allows it. The layer methods are empty, and IsVisible is fixed at true.
 */
#region Usings

using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.UserControls.Controls.Models;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.Layers.Models;
using Sydalin.Layers.VIewModels;
using Prism.Commands;
using ILayer = Common.Core.Interfaces.ILayer;
using SydalinImageDocument = Sydalin.Core.Documents.SydalinImageDocument;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
	public partial class LayersTabViewModel : Sydalin4LayersViewModel, ITabViewModel
	{

		#region Private Properties

		private ToolsModesModel _toolsModesModel;
		private DelegateCommand _transformToolsModeCommand;
		private ICommonCommandMediatorContainer _mediatorContainer;
		/// <summary>
		/// Starts true, so the command is allowed before any load-state callback arrives.
		/// </summary>
		private bool _isManipulationEnabled = true;

		#endregion

		#region Constructors

		public LayersTabViewModel(SydalinContainer container, LayersModel layersModel, SydalinImageDocument currentDocument)
			: base(container, layersModel)
		{
			Init(currentDocument);
		}
		#endregion

		#region ITabViewModel implementation

		public FilterGroupType Type => FilterGroupType.Layers;

		public string TypeName => "Layers".Translate();

		public bool IsSelected { get; set; }

		public void SetCurrentLayer(ILayer currentLayer)
		{
		}

		public void UpdateLayerInfo(ILayer currentLayer)
		{
		}

		public event Action<bool> VisibilityChanged;

		#endregion

		#region Public Properties

		public bool IsVisible => true;

		#endregion

		#region Private Methods

		private void Init(SydalinImageDocument currentDocument)
		{
			_layersModel.SetDocument(currentDocument);
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
			_toolsModesModel = new ToolsModesModel { ImageLoadStateChanged = OnImageLoadStateChanged };
			_toolsModesModel.CurrentToolModeIsChangedAction += OnCurrentToolModeIsChanged;
		}

		private void OnCurrentToolModeIsChanged(NavigationToViewEnum navigationToViewEnum)
		{
			TransformToolsModeCommand.RaiseCanExecuteChanged();
		}

		private void OnImageLoadStateChanged()
		{
			// A preview load blocks manipulation: IsPreviewLoadState true gives false here, and a
			// finished load gives true again.
			_isManipulationEnabled = !_toolsModesModel.IsPreviewLoadState;
			TransformToolsModeCommand.RaiseCanExecuteChanged();
		}

		private bool CanTransformToolsModeExecute() => _isManipulationEnabled && _mediatorContainer.ToolsCommands.Transform.CanExecute();

		#endregion
	}
}
