// Stand-in for the native image engine's export parameters; the file format follows the extension
// of FileName, Quality (1 to 100) is the JPEG quality.
namespace MiplWrapper
{
    public class MiplExportParameters
    {
        public string FileName { get; set; }

        public string OriginalFileName { get; set; }

        public int Quality { get; set; } = 100;
    }
}
