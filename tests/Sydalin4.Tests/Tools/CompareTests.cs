using System.Threading;
using Common.GLImageView.ViewModels;
using Common.ImageView.Models;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class CompareTests
    {
        /// <summary>
        /// Compare shows both images with the splitter; quick compare shows the original alone and
        /// returns to the side-by-side compare it interrupted.
        /// </summary>
        [Fact]
        public void QuickCompareShowsTheOriginalAloneAndGoesBackToSideBySide()
        {
            var core = new CoreDocument();
            var quickCompare = EventContainer.EventInstance.EventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>();
            // The quick compare switch is handled on the UI thread: the test thread takes that part.
            SynchronizationContext.SetSynchronizationContext(quickCompare.SynchronizationContext);
            var compare = new CompareVisibilityViewModel(core.RenderManager);
            compare.LoadControlSettings(new ControlSettings { IsCanCompare = true, IsCanQuickCompare = true });
            Assert.True(compare.ImageIsVisible && !compare.OriginalImageIsVisible && !compare.SplitterImageIsVisible);

            // The render manager hands compare switches on through WPF's dispatcher, which Mono
            // lacks; the view model's own handler is called as the model calls it.
            compare.SetCompareVisibility();
            Assert.True(compare.ImageIsVisible && compare.OriginalImageIsVisible && compare.SplitterImageIsVisible);

            quickCompare.Publish(true);
            Assert.True(!compare.ImageIsVisible && compare.OriginalImageIsVisible && !compare.SplitterImageIsVisible);

            quickCompare.Publish(false);
            Assert.True(compare.ImageIsVisible && compare.OriginalImageIsVisible && compare.SplitterImageIsVisible);

            compare.ResetControlSettings();
            Assert.True(compare.ImageIsVisible && !compare.OriginalImageIsVisible && !compare.SplitterImageIsVisible);
        }
    }
}
