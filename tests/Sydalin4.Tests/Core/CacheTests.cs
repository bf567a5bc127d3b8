/*
 * Two tests over CacheManager, each resolving the paths provider from the shared IOContainer after
 * TestEnvironment.EnsureInitialized. One checks that a second manager's Init leaves the first
 * manager's document folder on disk; the other checks that a save which returns false leaves the
 * earlier file's content unchanged.
 */
using System.IO;
using Common.Core.Containers.Models;
using Common.Core.Managers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class CacheTests
    {
        [Fact]
        public void OpeningADocumentKeepsTheCacheOfOneStillOpen()
        {
            TestEnvironment.EnsureInitialized();
            var paths = IOContainer.Instance.Resolve<IPathsProvider>();
            var open = new CacheManager(paths, new FiltersPreviewCollection());
            open.Init();
            var next = new CacheManager(paths, new FiltersPreviewCollection());
            next.Init();

            // Checked only after both Init calls, so it fails if the second Init removed the first
            // manager's folder.
            Assert.True(Directory.Exists(open.DocumentPath));
            open.Dispose();
            next.Dispose();
        }

        /// <summary>
        /// A save that fails while packing leaves the package saved before in place.
        /// </summary>
        [Fact]
        public void AFailedSaveKeepsTheDocumentSavedBefore()
        {
            TestEnvironment.EnsureInitialized();
            var paths = IOContainer.Instance.Resolve<IPathsProvider>();
            var cache = new CacheManager(paths, new FiltersPreviewCollection());
            // WriteAllText needs the folder to exist, so this relies on DocumentPath existing
            // without Init being called.
            var path = Path.Combine(cache.DocumentPath, "saved.lmp");
            File.WriteAllText(path, "saved");

            // Nothing is serialized into this cache yet: its Info.plist is missing, so packing fails.
            Assert.False(cache.SaveDocumentFile(path));
            Assert.Equal("saved", File.ReadAllText(path));
            cache.Dispose();
        }
    }
}
