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

            Assert.True(Directory.Exists(open.DocumentPath));
            open.Dispose();
            next.Dispose();
        }
    }
}
