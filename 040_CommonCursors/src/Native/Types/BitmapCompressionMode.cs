namespace Common.Cursors.Native.Types
{
    /// <summary>
    /// Методы компрессии для байтового массива дескриптора BITMAPINFO.bmiColors
    /// </summary>
    public enum BitmapCompressionMode : uint
    {
        /// <summary>
        /// These values are written into the header's compression field and must match the native
        /// constants.
        /// </summary>
        BI_RGB = 0x0000,              // Массив байтов не сжат. 
        BI_RLE8 = 0x0001,             // Сжатый формат RLE 256 цветов. 
        BI_RLE4 = 0x0002,             // Сжатый формат RLE 16 цветов. 
        BI_BITFIELDS = 0x0003,        // Массив байтов не сжат.
        BI_JPEG = 0x0004,             // (Windows 98)  Образ JPEG(в буфере). 
        BI_PNG = 0x0005               // (Windows 98)  Образ PNG (в буфере).
    }
}
