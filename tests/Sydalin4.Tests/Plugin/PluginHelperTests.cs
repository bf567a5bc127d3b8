/*
 * Tests how PluginHelper reads the command line, and where the host plug-ins expect the edited
 * result file.
 */
using System.Collections.Generic;
using System.IO;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Plugin.Plugins;
using Xunit;

namespace Sydalin4.Tests.Plugin
{
    public class PluginHelperTests
    {
        [Fact]
        public void AStartWithoutAHostFlagIsStandaloneAndFlagValuesAreRead()
        {
            TestEnvironment.EnsureInitialized();
            var args = new List<string> { "Sydalin4.exe", "photoshop", "C:\\a\\photo.tif", "-preset" };

            Assert.False(PluginHelper.Instance.IsPluginMode);
            // Without a host start the helper reports no plug-in, yet it can still name the flag
            // for Photoshop Elements.
            Assert.Equal(PluginEnum.NoPlugin, PluginHelper.Instance.CurrentPlugin);
            Assert.Equal("photoshop", PluginHelper.Instance.GetPluginIdArgument(PluginEnum.PsElements));
            // A flag's value is the argument after it; a flag in last place has nothing after it
            // and gives an empty string.
            Assert.Equal("C:\\a\\photo.tif", PluginHelper.GetCommandlineParameterValue(args, "photoshop"));
            Assert.Equal(string.Empty, PluginHelper.GetCommandlineParameterValue(args, "-preset"));
        }

        /// <summary>
        /// The host's result lies beside its image, also in a folder named like the image.
        /// </summary>
        [Fact]
        public void TheHostsResultIsBesideTheImageEvenInAFolderNamedLikeIt()
        {
            TestEnvironment.EnsureInitialized();
            string folder = Path.Combine(TestEnvironment.AppDataFolder, "shot");
            var args = new List<string> { "photoshop", Path.Combine(folder, "shot.png") };
            // The result name adds _Sydalin4-edit before the extension and stays in the image's
            // folder, although that folder has the image's name.
            string expected = Path.Combine(folder, "shot_Sydalin4-edit.png");

            Assert.Equal(expected, new PsElementsPlugin().GetResultPath(args));
            Assert.Equal(expected, new PhotoshopPlugin().GetResultPath(args));
        }
    }
}
