namespace Common.Cursors.Native.Enums
{
    /// <summary>
    /// How the colour table of a device-independent bitmap is read.
    /// </summary>
    internal enum DIBColorUsage : uint
    {
        DIB_RGB_COLORS = 0,
        DIB_PAL_COLORS = 1
    }
}
