/*
 * Answers two plugin-related questions for the top menu by delegating to shared singletons:
 * whether the application runs in plugin mode and whether the plugin helper allows rotation.
 */
using Common.Plugin;
using Sydalin.Core.Containers;

namespace Sydalin.TopMenu.Models
{
    public class TopMenuModel
    {
        private readonly IPluginManager _pluginManager;
        private readonly SydalinContainer _container;

        public TopMenuModel(SydalinContainer container)
        {
            _pluginManager = PluginManager.Instance;
            _container = container;
        }
       
        public bool IsPluginMode()
        {
            return _pluginManager.IsPluginMode;
        }
        
        public bool CheckForAllowedPluginMode()
        {           
            return PluginHelper.Instance.CheckForAllowRotation();
        }
    }
}
