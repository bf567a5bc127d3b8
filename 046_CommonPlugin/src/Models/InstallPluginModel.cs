using System.Collections.Generic;

namespace Common.Plugin.Models
{
    /// <summary>
    /// The plug-ins the install window lists: those of the hosts this edition allows.
    /// </summary>
    public class InstallPluginModel
    {
        public IEnumerable<IPlugin> GetPlugins()
        {
            return PluginManager.Instance.GetPluginCollection();
        }
    }
}
