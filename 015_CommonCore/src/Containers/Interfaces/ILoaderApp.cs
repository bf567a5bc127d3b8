/*
 * Declares OpenGL support and load flags and a call to initialise the application's storages.
 */
namespace Common.Core.Containers.Interfaces
{
    /// <summary>
    /// Application-wide loaders.
    /// </summary>
    public interface ILoaderApp
    {
        bool IsOpenGLSupported { get; set; }

        bool IsOpenGLLoaded { get; set; }

        void InitAppStorages();
    }
}
