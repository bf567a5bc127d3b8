/*
 * Presents one IPlugin as a row of the install window. The constructor copies the display name,
 * loads an icon from a pack resource named after the plugin's runtime type, and reads CanInstall
 * and IsInstalled from the plugin. Those two flags are read again after each install, uninstall or
 * application path change, so the view follows the state the plugin reports rather than the state
 * requested. BrowseApplicationPathCommand lets the user pick an .exe, hands it to the plugin and
 * refreshes both flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM;
using Common.Plugin.Plugins;
using Prism.Commands;

namespace Common.Plugin.ViewModels
{
    internal class PluginItemViewModel : ObservableItem
    {
        #region Properties

        private bool _canInstall;
        private bool _isInstalled;
        private string _name;
        private BitmapImage _image;
        /// <summary>
        /// Formatted with the plugin's type name; a type named FooPlugin maps to
        /// Resources/FooPlugin.png in the Common.Plugin assembly.
        /// </summary>
        private const string _imageSourceConst = @"pack://application:,,,/Common.Plugin;component/Resources/{0}.png";
        private readonly IPlugin _plugin;
        /// <summary>
        /// Created once per item in the constructor and reused for every browse.
        /// </summary>
        private readonly OpenFileDialog _openFileDialog;

        #endregion Properties

        #region Constructors

        private PluginItemViewModel(IPlugin plugin)
        {
            _plugin = plugin;

            Name = _plugin.DisplayName;

            Image = GetResourceByItemName(_plugin.GetType().Name);

            InitPluginVariableProperties();

            _openFileDialog = Files.Helpers.FileDialogHelper.CreateOpenFileDialog(".exe");
        }

        private void InitPluginVariableProperties()
        {
            // Both flags are re-read from the plugin rather than assumed, and their setters notify
            // only on change.
            CanInstall = _plugin.CanInstall();
            IsInstalled = _plugin.IsInstalled();
        }

        #endregion Constructors

        #region Properties

        public bool CanInstall
        {
            get { return _canInstall; }
            set
            {
                if (_canInstall != value)
                {
                    _canInstall = value;

                    RaisePropertyChanged(nameof(CanInstall));
                }
            }
        }

        public bool IsInstalled
        {
            get { return _isInstalled; }
            set
            {
                if (_isInstalled != value)
                {
                    _isInstalled = value;

                    RaisePropertyChanged(nameof(IsInstalled));
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;

                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public BitmapImage Image
        {
            get { return _image; }
            set
            {
                if (_image != value)
                {
                    _image = value;

                    RaisePropertyChanged(nameof(Image));
                }
            }
        }

        #endregion Properties

        #region Commands

        private DelegateCommand _browseApplicationPathCommand;
        public DelegateCommand BrowseApplicationPathCommand =>
            _browseApplicationPathCommand ?? (_browseApplicationPathCommand = new DelegateCommand(BrowseApplicationPathCommandExecute));

        #endregion Commands

        #region Methods

        internal void Uninstall()
        {
            _plugin.Uninstall();

            // IsInstalled reflects what the plugin reports afterwards, so a failed uninstall
            // leaves it true.
            IsInstalled = _plugin.IsInstalled();
        }

        internal void Install()
        {
            _plugin.Install();

            // Uses the same pattern as Uninstall, so a failed install leaves IsInstalled false.
            IsInstalled = _plugin.IsInstalled();
        }

        internal static IEnumerable<PluginItemViewModel> GenerateCollection(IEnumerable<IPlugin> pluginCollection)
        {
            var collection = new List<PluginItemViewModel>();

            // A null input gives an empty list rather than null.
            if (pluginCollection == null)
            {
                return collection;
            }

            foreach (var plugin in pluginCollection)
            {
                collection.Add(GenerateItem(plugin));
            }

            return collection;
        }

        private static PluginItemViewModel GenerateItem(IPlugin plugin)
        {
            return new PluginItemViewModel(plugin);
        }

        private static BitmapImage GetResourceByItemName(string itemName)
        {
            var uri = string.Format(_imageSourceConst, itemName);

            try
            {
                // Any exception raised while creating the image is logged, and Image becomes null.
                return new BitmapImage(new Uri(uri, UriKind.Absolute));
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return null;
        }

        private void BrowseApplicationPathCommandExecute()
        {
            var result = _openFileDialog.ShowDialog();
            // Cancelling the dialog leaves the path and both flags unchanged.
            if (result != DialogResult.OK)
            {
                return;
            }

            _plugin.SetApplicationPath(_openFileDialog.FileName);
            // Refreshes CanInstall as well as IsInstalled, since a new application path can change
            // both.
            InitPluginVariableProperties();
        }

        #endregion Methods
    }
}
