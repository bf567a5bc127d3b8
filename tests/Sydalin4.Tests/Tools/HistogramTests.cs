/*
 * Checks that the histogram model, built on the fixture's render manager, steps through its
 * channel types: each pass records the type SwitchHistogramType returns, then advances with
 * SelectNextHistogram.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Histogram.Models;
using Common.Infrastructure.Enums;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class HistogramTests
    {
        [Fact]
        public void HistogramTypeCyclesThroughTheChannelsAndWrapsAfterTheMixedOne()
        {
            var core = new CoreDocument();
            var model = new HistogramModel(core.RenderManager);

            var shown = new List<HistogramEnum>();
            // Six passes, one more than the five types expected, so the last entry shows the wrap
            // back to red.
            for (int i = 0; i < 6; i++)
            {
                shown.Add(model.SwitchHistogramType());
                model.SelectNextHistogram();
            }

            Assert.Equal(new HistogramEnum[]
            {
                HistogramEnum.HistogramTypeRed, HistogramEnum.HistogramTypeGreen, HistogramEnum.HistogramTypeBlue,
                HistogramEnum.HistogramTypeGray, HistogramEnum.HistogramTypeMix, HistogramEnum.HistogramTypeRed
            }, shown.ToArray());
        }
    }
}
