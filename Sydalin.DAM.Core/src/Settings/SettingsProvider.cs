using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// Static access to the settings instance that the container holds, so code built without the
    /// container reads and writes the same values.
    /// </summary>
    public static class SettingsProvider
    {
        public static IDAMSettings DAMSettings => IOContainer.Instance.Resolve<IDAMSettings>();
    }
}
