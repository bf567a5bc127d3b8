using System;
using System.IO;
using Common.Plugin.Plugins;
using Xunit;

namespace Sydalin4.Tests.Plugin
{
    public class PluginInstallTests
    {
        /// <summary>
        /// Lightroom's install copies the plug-in data shipped beside the program: the module with
        /// the names filled in, and the external-editor preset with the program's name before its
        /// file name only. Right after the install the plug-in is not reported as updatable.
        /// </summary>
        [Fact]
        public void LightroomGetsTheModuleAndThePresetWithTheNamesFilledIn()
        {
            TestEnvironment.EnsureInitialized();
            string appData = Path.Combine(TestEnvironment.AppDataFolder, "lightroom");
            string presets = Path.Combine(appData, "Adobe", "Lightroom", "External Editor Presets");
            // The host made its presets folder when it was installed.
            Directory.CreateDirectory(presets);
            string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            var plugin = new LightroomPlugin();
            try
            {
                plugin.Install();
                Assert.False(plugin.CanUpdate());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            }

            string info = File.ReadAllText(Path.Combine(appData, "Adobe", "Lightroom", "Modules", "Sydalin4Export.lrplugin", "Info.lua"));
            Assert.Contains("LrPluginName = \"Sydalin4\"", info);
            Assert.DoesNotContain("<", File.ReadAllText(Path.Combine(presets, "Sydalin4_Edit.lrtemplate")));
        }
    }
}
