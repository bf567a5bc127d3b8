/*
 * Backs the plugin install window: on construction it asks InstallPluginModel for the plugins and
 * wraps each one in a PluginItemViewModel for binding. InstallActionCommand receives the clicked
 * item and toggles it, uninstalling an installed plugin and installing any other. The item then
 * refreshes its own IsInstalled from the plugin.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Common.Plugin.Models;
using Common.Files.Helpers;
using System.Windows.Forms;
using Common.Plugin.Plugins;

namespace Common.Plugin.ViewModels
{
    internal class InstallPluginViewModel : ObservableItem
    {
        private InstallPluginModel _installPluginModel;

        private bool _isPluginInstalled;
        private ObservableCollection<PluginItemViewModel> _pluginCollection;

        private DelegateCommand<PluginItemViewModel> _installActionCommand;

        #region Constructors

        public InstallPluginViewModel()
        {
            Init();
        }

        #endregion Constructors

        #region Properties

        public string Title => TranslatorExtension.Translate("Install <AppName> as a plugin");

        public bool IsPluginInstalled
        {
            get { return _isPluginInstalled; }
            // Raises PropertyChanged only when the value actually changes; PluginCollection
            // follows the same rule.
            set
            {
                if (_isPluginInstalled != value)
                {
                    _isPluginInstalled = value;

                    RaisePropertyChanged(nameof(IsPluginInstalled));
                }
            }
        }

        public ObservableCollection<PluginItemViewModel> PluginCollection
        {
            get { return _pluginCollection; }
            set
            {
                if (_pluginCollection != value)
                {
                    _pluginCollection = value;

                    RaisePropertyChanged(nameof(PluginCollection));
                }
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public DelegateCommand<PluginItemViewModel> InstallActionCommand =>
            _installActionCommand ?? (_installActionCommand = new DelegateCommand<PluginItemViewModel>(InstallActionCommandExecute));

        #endregion Commands

        private void Init()
        {
            _installPluginModel = new InstallPluginModel();

            var plugins = _installPluginModel.GetPlugins();
            // If the model returns null, PluginCollection stays null and the window shows no
            // items.
            if (plugins == null)
            {
                return;
            }

            var pluginCollection = PluginItemViewModel.GenerateCollection(plugins);
            PluginCollection = new ObservableCollection<PluginItemViewModel>(pluginCollection);
        }

        private void InstallActionCommandExecute(PluginItemViewModel pluginItem)
        {
            // A null command parameter is ignored.
            if (pluginItem == null)
            {
                return;
            }

            if (pluginItem.IsInstalled)
            {
                pluginItem.Uninstall();
            }
            else
            {
                pluginItem.Install();
            }
        }
    }
}
