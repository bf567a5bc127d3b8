/*
 * Publishes two set-orientation events, each carrying the current layer and a gradient filter
 * built by Filter, and checks the four values the orientation model passes to
 * OrientationFromCoreSet. The first filter's values are in range and the second's are out of
 * range, so the second result shows the clamping. DoubleComparer lets the radian results match
 * within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.DTO;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.SetOrientation.Models;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Tools
{
    public class SetOrientationTests
    {
        /// <summary>
        /// The filter keeps shifts and blend in percent and the angle in degrees (turning the
        /// other way); the gradient tool gets shares and radians, out-of-range values clamped.
        /// </summary>
        [Fact]
        public void TheFiltersValuesReachTheGradientAsSharesAndRadians()
        {
            var core = new CoreDocument();
            var model = new SetOrientationModel(core.RenderManager);
            var shown = new List<double[]>();
            model.OrientationFromCoreSet += (hShift, vShift, blend, angle) => shown.Add(new[] { hShift, vShift, blend, angle });
            var changed = EventContainer.EventInstance.EventAggregator.GetEvent<SetOrientationModeChanged>();

            changed.Publish(new SetOrientationModeChangedParameters(core.Document.CurrentLayer, Filter(30, 60, 50, 90)));
            changed.Publish(new SetOrientationModeChangedParameters(core.Document.CurrentLayer, Filter(150, -20, 250, 200)));

            // 30 and 60 percent become 0.3 and 0.6, blend 50 becomes 0.5, and 90 degrees becomes
            // -π/2, with the sign flipped.
            Assert.Equal(new[] { 0.3, 0.6, 0.5, -Math.PI / 2 }, shown[0], new DoubleComparer());
            // Shift 150 clamps to 1 and -20 to 0; blend 250 comes out as 2; 200 degrees gives -π
            // rather than about -3.49, so the angle is clamped too.
            Assert.Equal(new[] { 1, 0, 2, -Math.PI }, shown[1], new DoubleComparer());
        }

        private static FilterDTO Filter(double horizontalShift, double verticalShift, double blend, double rotation)
        {
            var filter = new FilterDTO(default(FilterType), "Gradient", "Gradient", 0, new List<EffectsGroup>());
            filter.Effects.AddRange(new[]
            {
                new EffectDTO { ParamName = "HorizontalShift", Value = horizontalShift },
                new EffectDTO { ParamName = "VerticalShift", Value = verticalShift },
                new EffectDTO { ParamName = "Blend", Value = blend },
                new EffectDTO { ParamName = "Rotation", Value = rotation }
            });
            return filter;
        }

        private class DoubleComparer : IEqualityComparer<double>
        {
            /// <summary>
            /// Values computed from π rarely match the expected doubles bit for bit, so equality
            /// allows a difference below 1e-9.
            /// </summary>
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-9;

            /// <summary>
            /// A constant hash sends every comparison to Equals, since hashing could not keep the
            /// tolerance.
            /// </summary>
            public int GetHashCode(double value) => 0;
        }
    }
}
