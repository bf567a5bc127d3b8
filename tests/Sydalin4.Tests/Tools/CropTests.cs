using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Crop.Models;
using Common.Crop.ViewModels;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Sydalin.DAM.Core.Mediators.CommandManagers;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class CropTests
    {
        /// <summary>
        /// The toolbar's requests reach the crop model as the crop view model receives them, and
        /// the crop the frame reports is set on the document.
        /// </summary>
        [Fact]
        public async Task ToolbarRatioSizeAndStraightenReachTheCropAndTheCropIsApplied()
        {
            var core = new CoreDocument();
            // The crop events are handled on the UI thread: the test thread takes that part.
            SynchronizationContext.SetSynchronizationContext(EventContainer.EventInstance.EventAggregator.GetEvent<CropEvents.CropModeChangingEvent>().SynchronizationContext);
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(new ModesMediators());
            CropMode mode = default(CropMode);
            int width = 0;
            double angle = 0;
            var adjustment = new CropAdjustment { CropSize = new Size(40, 30), CropCenter = new Point(30, 25), CropLocation = new Point(10, 10) };
            var model = new CropImageModel(core.Container.Resolve<IUIController>(), core.LayersManager)
            {
                CropModeChanging = x => mode = x,
                CropWidthChanging = x => width = x,
                CropAngleChanging = x => angle = x,
                GetActualCropAdjustment = () => adjustment,
                GetInitialCropAdjustment = () => null
            };
            var toolbar = new CropToolbarViewModel();
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // The toolbar's mode pick (SetCropMode) also holds the custom-ratio dialog, which Mono
            // cannot load, so the pick is sent through the toolbar model as SetCropMode sends it.
            new CropToolbarModel().CropModeChanging(new CropMode(CropModeEnum.Mode_16_9, double.NaN, double.NaN));
            Assert.Equal(CropModeEnum.Mode_16_9, mode.Mode);

            toolbar.CropWidth = 300;
            toolbar.CropWidthUpdatedCommand.Execute();
            Assert.Equal(300, width);

            mediator.ModesCommands.CropRotate.Execute(40);
            mediator.ModesCommands.CropRotate.Execute(10);
            Assert.Equal(45, angle);

            model.NavigateTo(core.Document);
            await model.CropImage();
            Assert.Equal(adjustment.CropSize, core.Document.ImageStorage.CropAdjustment.CropSize);
            Assert.Equal(new Size(40, 30), core.Document.ImageStorage.ImageInfo.CurrentImageSize);
        }

        /// <summary>
        /// On a photo cropped before, the tool opens with the frame on the crop; Cancel after a
        /// drag puts that frame back, so leaving the tool cancels and the photo keeps its crop.
        /// </summary>
        [Fact]
        public async Task CancelOnAPhotoCroppedBeforeKeepsTheCrop()
        {
            var core = new CoreDocument();
            SynchronizationContext.SetSynchronizationContext(EventContainer.EventInstance.EventAggregator.GetEvent<CropEvents.CropResetEvent>().SynchronizationContext);
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(new ModesMediators());
            var cropped = new CropAdjustment { CropSize = new Size(40, 30), CropCenter = new Point(30, 25), CropLocation = new Point(10, 10) };
            var whole = new CropAdjustment { CropSize = new Size(80, 60), CropCenter = new Point(40, 30) };
            // The frame as the crop view model reads it; the frame's own reset gives the whole
            // photo, as CropControl gives its largest frame.
            CropAdjustment frame = cropped;
            CropAdjustment initial = null;
            var model = new CropImageModel(core.Container.Resolve<IUIController>(), core.LayersManager)
            {
                GetActualCropAdjustment = () => frame,
                GetInitialCropAdjustment = () => initial,
                ResetCrop = adjustment => frame = adjustment ?? whole
            };
            model.NavigateTo(core.Document);
            await model.CropImage();
            Assert.Equal(new Size(40, 30), core.Document.ImageStorage.ImageInfo.CurrentImageSize);

            // Opened again: the frame stands on the crop, then is dragged.
            initial = cropped;
            frame = new CropAdjustment { CropSize = new Size(20, 20), CropCenter = new Point(20, 20), CropLocation = new Point(10, 10) };
            new CropToolbarViewModel().CancelCropCommand.Execute();
            await model.CropImage();
            Assert.Equal(new Size(40, 30), core.Document.ImageStorage.ImageInfo.CurrentImageSize);
            Assert.Equal(cropped.CropSize, core.Document.ImageStorage.CropAdjustment.CropSize);
        }

        /// <summary>
        /// The program's mediator container (DAMCommandMediatorContainer) holds WPF brushes Mono
        /// cannot load; the crop toolbar only uses the modes commands.
        /// </summary>
        private class ModesMediators : ICommonCommandMediatorContainer
        {
            public BatchCommandManager BatchCommands => null;
            public ContentCommandManager ContentCommands => null;
            public FilesCommandManager FilesCommands => null;
            public HistoryCommandManager HistoryCommands => null;
            public ModesCommandManager ModesCommands { get; } = new DAMModesCommandManager();
            public ToolsCommandManager ToolsCommands => null;
            public LayersCommandManager LayersCommands => null;
            public MaskCommandManager MaskCommands => null;
            public ImageCommandManager ImageCommands => null;
            public PanelsVisibiltyCommandManager PanelsVisibilityCommands => null;
            public PresetsCommandManager PresetsCommands => null;
        }
    }
}
