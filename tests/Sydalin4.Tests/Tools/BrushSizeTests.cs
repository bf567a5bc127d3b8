/*
 * Registers a mediator container that holds only modes and mask commands, builds the brush toolbar
 * over a CoreDocument's render and layers managers, then fires the brush key commands and reads
 * the toolbar's selected preset. Each key command changes that preset in place, so the checks read
 * the values straight from SelectedOption.
 */
using Common.Brush.Models;
using Common.Brush.ViewModels;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Sydalin.DAM.Core.Mediators.CommandManagers;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class BrushSizeTests
    {
        /// <summary>
        /// The brush keys step size by 12 within the helper's limits, softness by 10 and opacity
        /// by 1 within 0 to 100, on the toolbar's copy of the preset.
        /// </summary>
        [Fact]
        public void BrushKeysStepSizeSoftnessAndOpacityWithinTheirLimits()
        {
            var core = new CoreDocument();
            // Registered under ICommonCommandMediatorContainer, so the GetMediator call below
            // returns this same instance.
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(new BrushMediators());
            var toolbar = new ToolBarViewModel(new BrushModel(core.RenderManager, core.LayersManager), core.RenderManager);
            var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            Assert.Equal(100, toolbar.SelectedOption.Size);

            modes.IncreaseBrushSize.Execute();
            modes.IncreaseBrushSoftness.Execute();
            modes.DecreaseBrushOpacity.Execute();
            // Size 100 plus 12 gives 112; opacity one step down gives 49; softness reads 100 after
            // its increase.
            Assert.Equal(new[] { 112, 100, 49 }, new[] { toolbar.SelectedOption.Size, toolbar.SelectedOption.Softness, toolbar.SelectedOption.Opacity });

            // Index 1 picks the second preset, which replaces the toolbar's copy; one softness
            // step of 10 down then gives 40, so that preset starts at 50.
            toolbar.SelectedItemChangedCommand.Execute(BrushPresetItems.GetPresetsViewModels()[1]);
            modes.DecreaseBrushSoftness.Execute();
            Assert.Equal(40, toolbar.SelectedOption.Softness);
        }

        /// <summary>
        /// The program's mediator container (DAMCommandMediatorContainer) holds WPF brushes Mono
        /// cannot load; the brush toolbar uses the modes and mask commands.
        /// </summary>
        private class BrushMediators : ICommonCommandMediatorContainer
        {
            /// <summary>
            /// The brush keys use only the modes and mask managers; every other manager is left
            /// null.
            /// </summary>
            public BatchCommandManager BatchCommands => null;
            public ContentCommandManager ContentCommands => null;
            public FilesCommandManager FilesCommands => null;
            public HistoryCommandManager HistoryCommands => null;
            /// <summary>
            /// The initializer makes one manager per container, so the toolbar and the test read
            /// the same commands on every access.
            /// </summary>
            public ModesCommandManager ModesCommands { get; } = new DAMModesCommandManager();
            public ToolsCommandManager ToolsCommands => null;
            public LayersCommandManager LayersCommands => null;
            public MaskCommandManager MaskCommands { get; } = new DAMMaskCommandManager();
            public ImageCommandManager ImageCommands => null;
            public PanelsVisibiltyCommandManager PanelsVisibilityCommands => null;
            public PresetsCommandManager PresetsCommands => null;
        }
    }
}
