namespace Common.Plugin.Enums
{
    /// <summary>
    /// The host application the program was started from; NoPlugin for a standalone start.
    /// </summary>
    public enum PluginEnum
    {
        NoPlugin,
        Photoshop,
        Lightroom,
        PsElements,

        /// <summary>
        /// Another host that runs the program as a Photoshop-style plugin.
        /// </summary>
        BridgeStudio
    }
}
