/*
 * Passes a Window's key presses and releases to view-model commands. It listens to PreviewKeyDown
 * and PreviewKeyUp, which tunnel from the window downward, so keys are seen before the focused
 * element gets them. The KeyEventArgs are handed to the matching DelegateCommand. The command can
 * mark the event handled to keep it from the focused element; the behavior itself never does.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Input;

namespace Common.MVVM.Behaviors
{
    public class GetKeysBehavior : System.Windows.Interactivity.Behavior<Window>
    {
        /// <summary>
        /// Plain, non-attached registration with a null default and no change callback; the static
        /// getter and setter below work only on a GetKeysBehavior instance.
        /// </summary>
        public static readonly DependencyProperty LastKeyDownChangedCommandProperty = DependencyProperty.Register(
            nameof(LastKeyDownChangedCommand), typeof(DelegateCommand<KeyEventArgs>), 
            typeof(GetKeysBehavior), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

        public static readonly DependencyProperty LastKeyUpChangedCommandProperty = DependencyProperty.Register(
            nameof(LastKeyUpChangedCommand), typeof(DelegateCommand<KeyEventArgs>), 
            typeof(GetKeysBehavior), new FrameworkPropertyMetadata(default(PropertyChangedCallback)));

        /// <summary>
        /// Instance wrappers over the static accessors, so XAML can set the commands directly on
        /// the behavior element.
        /// </summary>
        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand
        {
            get => GetLastKeyDownChangedCommand(this);
            set => SetLastKeyDownChangedCommand(this, value);
        }

        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand
        {
            get => GetLastKeyUpChangedCommand(this);
            set => SetLastKeyUpChangedCommand(this, value);
        }

        public static void SetLastKeyDownChangedCommand(GetKeysBehavior element, DelegateCommand<KeyEventArgs> value)
        {
            element.SetValue(LastKeyDownChangedCommandProperty, value);
        }

        public static DelegateCommand<KeyEventArgs> GetLastKeyDownChangedCommand(GetKeysBehavior element)
        {
            return (DelegateCommand<KeyEventArgs>)element.GetValue(LastKeyDownChangedCommandProperty);
        }

        public static void SetLastKeyUpChangedCommand(GetKeysBehavior element, DelegateCommand<KeyEventArgs> value)
        {
            element.SetValue(LastKeyUpChangedCommandProperty, value);
        }

        public static DelegateCommand<KeyEventArgs> GetLastKeyUpChangedCommand(GetKeysBehavior element)
        {
            return (DelegateCommand<KeyEventArgs>)element.GetValue(LastKeyUpChangedCommandProperty);
        }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += AssociatedObjectOnPreviewKeyDown;
            AssociatedObject.PreviewKeyUp += AssociatedObjectOnPreviewKeyUp;
        }

        private void AssociatedObjectOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // With no command bound the key is ignored; otherwise Execute receives the raw event
            // arguments.
            GetLastKeyDownChangedCommand(this)?.Execute(keyEventArgs);
        }

        private void AssociatedObjectOnPreviewKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            GetLastKeyUpChangedCommand(this)?.Execute(keyEventArgs);
        }
    }
}
