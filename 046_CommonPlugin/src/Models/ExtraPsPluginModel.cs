using System.IO;
using System.Windows.Media.Imaging;
using PSFilterHostDll;

namespace Common.Plugin.Models
{
    /// <summary>
    /// Runs an installed host filter on an image and keeps the result at the given path.
    /// </summary>
    public class ExtraPsPluginModel
    {
        public BitmapFrame RunPsPlugin(BitmapFrame imageTiff, PluginData plugin, string resultPath)
        {
            var result = BitmapFrame.Create(PSFilterHost.RunFilter(imageTiff, plugin));
            using (var stream = new FileStream(resultPath, FileMode.Create))
            {
                var encoder = new TiffBitmapEncoder { Frames = { result } };
                encoder.Save(stream);
            }

            return result;
        }
    }
}
