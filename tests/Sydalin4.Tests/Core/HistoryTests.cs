/*
 * Drives the document's history service through an added layer and a rename, checking undo, redo
 * and jumping to a step. A second test overwrites one step's cached file and checks that edits
 * made after undoing onto that step still send operations to the processing engine.
 */
using System.IO;
using System.Linq;
using Common.Core.DataModels.History;
using System.Threading;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class HistoryTests
    {
        [Fact]
        public void StepsAreAddedUndoneRedoneAndJumpedTo()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var history = document.HistoryService;
            var token = CancellationToken.None;
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, token);
            var layerId = document.CurrentLayer.ID;
            var generatedName = document.CurrentLayer.Name;
            document.LayersService.SetLayerName(document, layerId, "Sky", token);
            // Three entries: the two edits plus the state before them, which is why two undos
            // leave nothing to undo.
            Assert.Equal(3, history.GetHistoryList().Count());

            history.UndoAsync(document, core.DeserializeSpecific, token).Wait();
            Assert.Equal(generatedName, document.Layers.Single(x => x.ID == layerId).Name);
            history.UndoAsync(document, core.DeserializeSpecific, token).Wait();
            Assert.Single(document.Layers);
            Assert.False(history.GetCanUndo());

            history.RedoAsync(document, core.DeserializeSpecific, token).Wait();
            Assert.Equal(2, document.Layers.Count);
            // The list's first entry is the newest step, so jumping to it redoes the rename and
            // leaves nothing to redo.
            var last = (HistoryStepInfo)history.GetHistoryList().First();
            history.ToStepAsync(document, core.DeserializeSpecific, last.Guid, token).Wait();
            Assert.Equal("Sky", document.Layers.Last().Name);
            Assert.False(history.GetCanRedo());
        }

        [Fact]
        public void EditsGoOnReachingTheEngineAfterAStepFailsToLoad()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var token = CancellationToken.None;
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, token);
            var damaged = (HistoryStepInfo)document.HistoryService.GetHistoryList().First();
            document.LayersService.SetLayerName(document, document.CurrentLayer.ID, "Sky", token);
            // The add-layer step's file now holds an empty array instead of its state, so the undo
            // below has to load that broken step.
            File.WriteAllText(document.CacheManager.GetNameHistoryStepFile(damaged.Guid), "<plist version=\"1.0\"><array/></plist>");

            document.HistoryService.UndoAsync(document, core.DeserializeSpecific, token).Wait();
            var processing = (DocumentProcessingManager)document.ProcessingManager;
            // Operations counted before the next edit; the assertion only needs the total to grow.
            var sent = processing.SingleOperationsCount + processing.BatchedOperationsCount;
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, token);

            Assert.True(processing.SingleOperationsCount + processing.BatchedOperationsCount > sent);
        }
    }
}
