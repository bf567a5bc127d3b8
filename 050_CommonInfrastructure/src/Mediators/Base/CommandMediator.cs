/*
 * Command mediators hold an execute delegate and an optional can-execute delegate that callers
 * assign, and adapt them to Prism DelegateCommands. A missing execute delegate makes Execute do
 * nothing, and a missing can-execute delegate counts as enabled. RaiseCanExecuteChanged reaches
 * only the command cached by the parameterless ToDelegateCommand, so calling it before that
 * command exists has no effect.
 */
using System;
using Prism.Commands;

namespace Common.Infrastructure.Mediators.Base
{
    public class CommandMediator
    {
        private DelegateCommand _command;
        public virtual Action ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }

        public virtual void Execute()
        {
            ActionExecute?.Invoke();
        }

        public virtual bool CanExecute() => FunctionCanExecute?.Invoke() ?? true;

        public DelegateCommand ToDelegateCommand() => _command ?? (_command = new DelegateCommand(Execute, CanExecute));

        public void RaiseCanExecuteChanged()
        {
            _command?.RaiseCanExecuteChanged();
        }
    }

    public class ParametricCommandMediator<T>
    {
        private DelegateCommand<T> _genericCommand;

        public virtual Action<T> ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }

        public virtual void Execute(T parameter)
        {
            ActionExecute?.Invoke(parameter);
        }

        public virtual bool CanExecute() => FunctionCanExecute?.Invoke() ?? true;

        public DelegateCommand ToDelegateCommand(T parameter)
        {
            // This builds a new command on every call and does not cache it, so
            // RaiseCanExecuteChanged never reaches it.
            return new DelegateCommand(() => Execute(parameter), CanExecute);
        }

        public DelegateCommand<T> ToDelegateCommand() =>
            _genericCommand ?? (_genericCommand = new DelegateCommand<T>(Execute, _ => CanExecute()));

        public void RaiseCanExecuteChanged()
        {
            _genericCommand?.RaiseCanExecuteChanged();
        }
    }
}
