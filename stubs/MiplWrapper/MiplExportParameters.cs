// Stand-in for the native image engine's export parameters; the file format follows the extension
// of FileName.
namespace MiplWrapper
{
    public class MiplExportParameters
    {
        public string FileName { get; set; }

        public string OriginalFileName { get; set; }
    }
}
