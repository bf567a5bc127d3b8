using System;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Hand.ViewModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Hand.Views;

namespace Common.Hand.UserControls
{
    /// <summary>
    /// Interaction logic for HandWindow.xaml
    /// </summary>
    public partial class HandWindow
    {
        private Window _parentWindow;
        private IImageDocument _imageDocument;
        private ICommonCommandMediatorContainer _commandMediator;
        private HandView _handView;

        private HandWindow()
        {
        }

        /// <summary>
        /// Switches navigation to the Hand (Move) module before the window is built, and back to it
        /// when it closes.
        /// </summary>
        public HandWindow(HandView handView, Window parent, IImageDocument imageDocument)
        {
            _handView = handView;
            _parentWindow = parent;
            _imageDocument = imageDocument;

            Owner = _parentWindow;

            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
            Loaded += OnLoaded;
            // Loaded is subscribed before InitializeComponent, and the view is placed only on
            // load, so the content is empty until then.
            InitializeComponent();
            SourceInitialized += OnSourceInitialized;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            hand.Content = _handView;
        }

        /// <summary>
        /// On close the view model leaves the mode, the editing (Move) mode is restored, focus goes
        /// back to the owner and the image is fitted to the screen.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            (_handView.DataContext as HandViewModel)?.OnNavigateFrom();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
            _parentWindow.Focus();

            _commandMediator.ContentCommands.FitToScreen.Execute();
        }

        /// <summary>
        /// Full-screen entry runs only if the hand view's DataContext is a HandViewModel; otherwise
        /// nothing is applied.
        /// </summary>
        private void OnSourceInitialized(object sender, EventArgs e)
        {
            (_handView.DataContext as HandViewModel)?.OnFullScreenNavigateTo(_imageDocument);
        }

        /// <summary>
        /// Any key press except Left Ctrl is swallowed and closes the window; Right Ctrl also
        /// closes it.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl) return;
            e.Handled = true;
            Close();
        }
    }
}
