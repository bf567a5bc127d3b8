/*
 * Builds one plugin object for each enabled entry in PluginHelper's plugin list, and GetPlugin
 * maps each enum value to its concrete class.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Plugin.Enums;
using Common.Plugin.Plugins;

namespace Common.Plugin.Factories
{
  internal static class PluginFactory
  {
    internal static IEnumerable<IPlugin> Generate()
    {
      // ToList creates every instance here, so each call returns new objects; an enum value with
      // no case adds a null entry.
      return PluginHelper.Instance.Plugins
                         .Where(PluginHelper.Instance.IsPluginEnabled)
                         .Select(GetPlugin)
                         .ToList();
    }

    private static IPlugin GetPlugin(PluginEnum plugin)
    {
      switch (plugin)
      {
        case PluginEnum.Photoshop:
          return new PhotoshopPlugin();
        case PluginEnum.Lightroom:
          return new LightroomPlugin();
        case PluginEnum.PsElements:
          return new PsElementsPlugin();
        default:
          return null;
      }
    }
  }
}
