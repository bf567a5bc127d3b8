/*
 * Checks that a document saved as a zip package, with an added layer renamed "Sky", loads back
 * into a freshly opened document with the same layer names and history. It then empties the
 * history list inside the saved package's Info.plist and checks that the load yields a single
 * layer. Both loads go through the same document manager and take the render, layers and UI pieces
 * from the test document.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using PListNet;
using PListNet.Nodes;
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

            Assert.True(documentManager.SaveDocument(path, document));
            // A successful save also clears the document's unsaved-changes flag.
            Assert.False(document.GetUnsavedChangesPresent());

            // The load target is a document opened from the same image, not a new one;
            // LoadDocument fills it from the package, and .Result blocks until it is done.
            var loaded = core.Open(core.ImagePath, isNewDocument: false);
            var result = documentManager.LoadDocument(path, loaded, new CoreDocument.LoadDocumentResult(false, default), core.DeserializeSpecific,
                core.RenderManager, core.LayersManager, core.Container.Resolve<IUIController>(), token).Result;

            Assert.True(result.IsSuccess, result.ErrorCode.ToString());
            Assert.Equal(document.Layers.Select(x => x.Name), loaded.Layers.Select(x => x.Name));
            // Three entries are the two edits above plus one the fresh document already holds, as
            // in the layer tests where three edits give four; index 2 is zero-based, so the last
            // step is current.
            Assert.Equal(3, loaded.HistoryService.GetHistoryList().Count());
            Assert.Equal(2, loaded.HistoryService.GetIndexOfCurrentHistoryStep());

            // A document whose history holds no steps loads as its image, with the base layer.
            using (var package = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                var info = package.Entries.Single(x => x.Name == "Info.plist");
                DictionaryNode root;
                using (var stream = info.Open())
                {
                    root = (DictionaryNode)PList.Load(stream);
                }
                ((DictionaryNode)root["MPHistoryDict"])["historyDicts"] = new ArrayNode();
                var name = info.FullName;
                // Deleting and recreating the entry, instead of writing into the old one, leaves
                // none of the longer old plist's bytes after the shorter new content.
                info.Delete();
                using (var stream = package.CreateEntry(name).Open())
                {
                    PList.Save(root, stream, PListFormat.Xml);
                }
            }
            var withoutHistory = core.Open(core.ImagePath, isNewDocument: false);
            result = documentManager.LoadDocument(path, withoutHistory, new CoreDocument.LoadDocumentResult(false, default), core.DeserializeSpecific,
                core.RenderManager, core.LayersManager, core.Container.Resolve<IUIController>(), token).Result;
            Assert.True(result.IsSuccess, result.ErrorCode.ToString());
            Assert.Single(withoutHistory.Layers);
        }
    }
}
