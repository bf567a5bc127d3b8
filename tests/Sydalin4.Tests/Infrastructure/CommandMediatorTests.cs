/*
 * Tests that a mediator's delegate command runs whatever execute and can-execute delegates are set
 * on the mediator, even after the command was made, and that the parametric mediator passes its
 * argument on.
 */
using Common.Infrastructure.Mediators.Base;
using Xunit;

namespace Sydalin4.Tests.Infrastructure
{
    public class CommandMediatorTests
    {
        [Fact]
        public void TheCommandRunsTheActionSetAfterItWasMade()
        {
            var mediator = new CommandMediator();
            // The command is made before any delegate is set; the asserts below show it still runs
            // the ones assigned later.
            var command = mediator.ToDelegateCommand();
            var runs = 0;

            mediator.ActionExecute = () => runs++;
            mediator.FunctionCanExecute = () => runs == 0;
            var canExecuteChanged = false;
            command.CanExecuteChanged += (s, e) => canExecuteChanged = true;

            Assert.True(command.CanExecute());
            command.Execute();
            mediator.RaiseCanExecuteChanged();

            Assert.Equal(1, runs);
            Assert.False(command.CanExecute());
            Assert.True(canExecuteChanged);
            // Asking again gives the same command instance, so handlers attached earlier stay
            // attached.
            Assert.Same(command, mediator.ToDelegateCommand());
        }

        [Fact]
        public void AParametricCommandHandsItsParameterOn()
        {
            var mediator = new ParametricCommandMediator<string>();
            string received = null;
            mediator.ActionExecute = value => received = value;

            // The parameter can be bound when the command is made, or passed to Execute on the
            // generic command.
            mediator.ToDelegateCommand("bound").Execute();
            Assert.Equal("bound", received);

            mediator.ToDelegateCommand().Execute("generic");
            Assert.Equal("generic", received);
        }
    }
}
