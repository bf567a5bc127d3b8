using System.Collections.Generic;
using Common.Plugin;
using Common.Plugin.Enums;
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
            Assert.Equal(PluginEnum.NoPlugin, PluginHelper.Instance.CurrentPlugin);
            Assert.Equal("photoshop", PluginHelper.Instance.GetPluginIdArgument(PluginEnum.PsElements));
            Assert.Equal("C:\\a\\photo.tif", PluginHelper.GetCommandlineParameterValue(args, "photoshop"));
            Assert.Equal(string.Empty, PluginHelper.GetCommandlineParameterValue(args, "-preset"));
        }
    }
}
