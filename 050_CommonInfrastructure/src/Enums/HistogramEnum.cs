namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors HistogramEnum.h
    /// <para>The value applies the bitwise operator to the each subsequent value.</para>
    /// </summary>
    public enum HistogramEnum
    {
        None = 0,
        /// <summary>
        /// Single bits, so channels can be combined with bitwise OR.
        /// </summary>
        HistogramTypeRed = 1 << 0x00,
        HistogramTypeGreen = 1 << 0x01,
        HistogramTypeBlue = 1 << 0x02,
        HistogramTypeGray = 1 << 0x03,
        /// <summary>
        /// 23 is Red, Green, Blue and bit 4 (1 + 2 + 4 + 16); it does not include Gray (8).
        /// </summary>
        HistogramTypeMix = 23
    }
}
