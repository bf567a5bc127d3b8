using System.Linq;
using System.Threading;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.LoadImage.Models;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;
using Sydalin.Layers.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class LayersPanelTests
    {
        /// <summary>
        /// The panel's model lists the document's layers bottom first, moves a layer over another
        /// and sets a layer's opacity, each through the layers service.
        /// </summary>
        [Fact]
        public void ThePanelAddsMovesAndFadesLayers()
        {
            var core = new CoreDocument();
            var document = core.Document;
            // The panel's events are handled on the UI thread: the test thread takes that part.
            SynchronizationContext.SetSynchronizationContext(EventContainer.EventInstance.EventAggregator.GetEvent<LayerOpacityChanged>().SynchronizationContext);
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(new DAMCommandMediatorContainer());
            var model = new LayersModel(core.Container.Resolve<IImageReaderWrapper>(), new TextureLoader());
            model.SetDocument(document);
            var baseLayer = model.GetLayers().Single();

            model.AddAdjustmentLayer();
            var added = document.CurrentLayer;
            Assert.Equal(new[] { baseLayer.ID, added.ID }, model.GetLayers().Select(x => x.ID));

            model.MoveLayer(added.ID, baseLayer.ID);
            Assert.Equal(new[] { added.ID, baseLayer.ID }, model.GetLayers().Select(x => x.ID));

            uint fadedLayer = 0;
            double fadedTo = 1;
            model.LayerOpacityChanged += (id, opacity) => { fadedLayer = id; fadedTo = opacity; };
            model.SetOpacity(added.ID, 0.4);
            Assert.Equal(0.4, added.Opacity, 3);
            Assert.Equal((added.ID, 0.4), (fadedLayer, fadedTo));

            // With no document a merge does nothing, and hides the progress it showed.
            var hidden = false;
            EventContainer.EventInstance.EventAggregator.GetEvent<UIEvents.HideProgress>().Subscribe(() => hidden = true, keepSubscriberReferenceAlive: true);
            model.SetDocument(null);
            model.MergeAllLayers();
            Assert.True(hidden);
        }
    }
}
