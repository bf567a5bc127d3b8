/*
 * Wraps the shared command mediator's file Open and batch ShowBatch commands, so callers can run
 * either one or ask whether it may run.
 */
using Common.Infrastructure.Mediators;

namespace Sydalin.TopToolbar.Models
{
    public class OpenActionModel
    {
        private ICommonCommandMediatorContainer _commandMediator;
        /// <summary>
        /// The mediator container is resolved once here, and every later call goes to that same
        /// instance.
        /// </summary>
        public OpenActionModel()
        {
            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        public void OpenCommandExecute()
        {
            _commandMediator.FilesCommands.Open.Execute();
        }

        public bool GetOpenCommandCanExecute()
        {
            return _commandMediator.FilesCommands.Open.CanExecute();
        }

        public void BatchCommandExecute()
        {
            _commandMediator.BatchCommands.ShowBatch.Execute();
        }

        public bool GetBatchCommandCanExecute()
        {
            return _commandMediator.BatchCommands.ShowBatch.CanExecute();
        }
    }
}
