using System.IO;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class DocumentTests
    {
        [Fact]
        public void DocumentIsSavedAndLoadedBackWithItsLayersAndHistory()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var token = CancellationToken.None;
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, token);
            document.LayersService.SetLayerName(document, document.CurrentLayer.ID, "Sky", token);
            var documentManager = core.Container.Resolve<IDocumentManager>();
            var path = Path.Combine(core.Folder, "photo.lmp");

            // A successful save must leave no unsaved changes.
            Assert.True(documentManager.SaveDocument(path, document));
            Assert.False(document.GetUnsavedChangesPresent());

            // The same source image is reopened without a first step or cache copy, as the load of
            // a saved package expects.
            var loaded = core.Open(core.ImagePath, isNewDocument: false);
            // The failed result passed in serves only as the factory for the real result.
            var result = documentManager.LoadDocument(path, loaded, new CoreDocument.LoadDocumentResult(false, default), core.DeserializeSpecific,
                core.RenderManager, core.LayersManager, core.Container.Resolve<IUIController>(), token).Result;

            Assert.True(result.IsSuccess, result.ErrorCode.ToString());
            Assert.Equal(document.Layers.Select(x => x.Name), loaded.Layers.Select(x => x.Name));
            // The 3 steps are the first step, the added layer and the rename. Index 2 is the last
            // one, counted from zero.
            Assert.Equal(3, loaded.HistoryService.GetHistoryList().Count());
            Assert.Equal(2, loaded.HistoryService.GetIndexOfCurrentHistoryStep());
        }
    }
}
