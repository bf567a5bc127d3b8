using System.IO;
using Common.Plugin;
using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The images of the plug-in mode: the one the host handed over.
    /// </summary>
    public class ImagesManagerPlugin : IImagesManager
    {
        public bool HasImages()
        {
            return GetTotalImagesCount() > 0;
        }

        public int GetTotalImagesCount()
        {
            string imagePath = PluginManager.Instance.OriginalImagePath;
            return !string.IsNullOrEmpty(imagePath) && File.Exists(imagePath) ? 1 : 0;
        }
    }
}
