/*
 * Lets the menu maximize or minimize the application's main window, and reports the current
 * document's name through FileNameChanged whenever a new document is created.
 */
using Prism.Events;
using System.Windows;
using Common.Core.Interfaces;

namespace Sydalin.TopMenu.Models
{
    public class WindowMenuModel
    {
        protected readonly IEventAggregator _eventAggregator;

        public System.Action<string> FileNameChanged;

        public WindowMenuModel()
        {
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void Zoom()
        {
            // Setting WindowState on the main window maximizes it; calling it again when already
            // maximized changes nothing.
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
        }

        public void Minimize()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void Init()
        {
            _eventAggregator.GetEvent<Common.Core.Events.DocumentEvents.NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // A null document is reported as string.Empty, so subscribers receive an empty name
            // instead of the handler dereferencing null.
            if (document == null)
            {
                RaiseFileNameChanged(string.Empty);
            }
            else
            {
                RaiseFileNameChanged(document.Name);
            }
        }

        private void RaiseFileNameChanged(string fileName)
        {
            FileNameChanged?.Invoke(fileName);
        }       
    }
}
