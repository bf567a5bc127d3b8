using System.Linq;
using System.Threading;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.UserControls.Controls.History.ViewModel;
using Sydalin.DAM.Core.Mediators;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class HistoryStepsTests
    {
        /// <summary>
        /// The history list shows the document's steps; choosing an earlier one takes the document
        /// back to it, and undo and redo follow the choice.
        /// </summary>
        [Fact]
        public void ChoosingAStepInTheHistoryListTakesTheDocumentBackToIt()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var token = CancellationToken.None;
            var events = EventContainer.EventInstance.EventAggregator;
            // The list's handlers run on the UI thread: the test thread takes that part.
            SynchronizationContext.SetSynchronizationContext(events.GetEvent<StepsChanged>().SynchronizationContext);
            var mediators = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(mediators);
            // The top toolbar's handler of the step command, as the program sets it.
            mediators.HistoryCommands.HistoryStep.ActionExecute = id =>
                document.HistoryService.ToStepAsync(document, core.DeserializeSpecific, id, token).Wait();
            var viewModel = new HistoryStepsViewModel();

            document.LayersService.AddAdjustmentLayerAfterCurrent(document, token);
            // What the document's UI controller announces after the step.
            events.GetEvent<StepsChanged>().Publish(document.HistoryService.GetHistoryList());
            events.GetEvent<CurrentStepChanged>().Publish(document.HistoryService.CurrentHistoryStep.Guid);
            Assert.Equal(2, viewModel.HistoryStepsList.Count);
            Assert.Same(viewModel.HistoryStepsList.First(), viewModel.SelectedHistoryStep);
            Assert.True(mediators.HistoryCommands.Undo.CanExecute());
            Assert.False(mediators.HistoryCommands.Redo.CanExecute());

            viewModel.SelectedHistoryStep = viewModel.HistoryStepsList.Last();
            viewModel.HistoryStepCommand.Execute();

            Assert.Single(document.Layers);
            Assert.False(mediators.HistoryCommands.Undo.CanExecute());
            Assert.True(mediators.HistoryCommands.Redo.CanExecute());
        }

        /// <summary>
        /// An empty steps list leaves reset off without failing; a current step announced before
        /// its list is selected once the list arrives.
        /// </summary>
        [Fact]
        public void AnEmptyListLeavesResetOffAndAnEarlyCurrentStepIsSelectedWithItsList()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var events = EventContainer.EventInstance.EventAggregator;
            SynchronizationContext.SetSynchronizationContext(events.GetEvent<StepsChanged>().SynchronizationContext);
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(new DAMCommandMediatorContainer());
            var viewModel = new HistoryStepsViewModel();

            events.GetEvent<StepsChanged>().Publish(Enumerable.Empty<IHistoryStepInfo>());
            Assert.False(viewModel.ResetHistoryCommand.CanExecute());

            document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
            events.GetEvent<CurrentStepChanged>().Publish(document.HistoryService.CurrentHistoryStep.Guid);
            events.GetEvent<StepsChanged>().Publish(document.HistoryService.GetHistoryList());

            Assert.Same(viewModel.HistoryStepsList.First(), viewModel.SelectedHistoryStep);
            Assert.True(viewModel.ResetHistoryCommand.CanExecute());
        }
    }
}
