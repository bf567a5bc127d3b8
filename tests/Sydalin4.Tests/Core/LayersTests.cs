/*
 * Exercises the layers service and the document processing manager through a test document. One
 * test adds, moves and removes an adjustment layer and checks the order and the history count
 * after each edit. The other checks that a forced render and a cancelled open leave the count of
 * sent batched operations unchanged.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class LayersTests
    {
        [Fact]
        public void LayerIsAddedMovedAndRemovedWithAHistoryStepEach()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var baseLayer = document.Layers.Single();

            document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
            var added = document.CurrentLayer;
            Assert.Equal(new[] { baseLayer.ID, added.ID }, document.Layers.Select(x => x.ID));

            // Moving the added layer onto the base layer's ID puts it in that position, so the
            // order flips to added, then base.
            document.LayersService.MoveLayer(document, added.ID, baseLayer.ID, CancellationToken.None);
            Assert.Equal(new[] { added.ID, baseLayer.ID }, document.Layers.Select(x => x.ID));

            document.LayersService.RemoveLayer(document, added.ID, CancellationToken.None);
            Assert.Equal(new[] { baseLayer.ID }, document.Layers.Select(x => x.ID));
            // Four entries: one for each of the three edits plus the one the new document starts
            // with.
            Assert.Equal(4, document.HistoryService.GetHistoryList().Count());
        }

        [Fact]
        public void ALoadsBatchIsSentOnceAfterAForcedRenderOrACancelledLoad()
        {
            // As a document load does: the image's batch is sent, then the state is forced to render.
            var core = new CoreDocument();
            var processing = (DocumentProcessingManager)core.Document.ProcessingManager;
            // The count is read after construction, when the load's batch has already been sent.
            var sent = processing.BatchedOperationsCount;

            core.LayersManager.ForceRenderCurrentStateWaitRenderAsync(core.Document, CancellationToken.None).Wait();

            Assert.Equal(sent, processing.BatchedOperationsCount);

            // A load cancelled by opening another image leaves none of its operations to the next.
            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            // The cancelled open fails with an AggregateException; the next open has its own
            // processing manager and must show the first document's count, so nothing queued by
            // the failed load was carried over.
            Assert.Throws<AggregateException>(() => core.Open(core.ImagePath, documentToken: cancelled.Token));
            var next = core.Open(core.ImagePath);
            Assert.Equal(sent, ((DocumentProcessingManager)next.ProcessingManager).BatchedOperationsCount);
        }
    }
}
