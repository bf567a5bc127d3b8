/*
 * Crop state of size, center, location and angle, compared by value and copied into a new
 * instance.
 */
using System;
using System.Drawing;

using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Core.DataModels
{
    public class CropAdjustment : ICropAdjustment, IEquatable<ICropAdjustment>
    {
        public Size CropSize { get; set; }
        public Point CropCenter { get; set; }
        public Point CropLocation { get; set; }
        public double CropAngle { get; set; }

        public bool Equals(ICropAdjustment other)
        {
            if (other == null)
                return false;

            // Size and the two points must match exactly; only the angle is compared through
            // IsCloseTo with 1e-05 rather than by exact equality.
            return CropSize.Equals(other.CropSize)
                && CropCenter.Equals(other.CropCenter)
                && CropLocation.Equals(other.CropLocation)
                && CropAngle.IsCloseTo(other.CropAngle, 1e-05);
        }

        public ICropAdjustment Copy()
        {
            // All four members are value types, so the copy shares nothing with the original.
            return new CropAdjustment()
            {
                CropSize = this.CropSize,
                CropCenter = this.CropCenter,
                CropLocation = this.CropLocation,
                CropAngle = this.CropAngle
            };
        }
    }
}
