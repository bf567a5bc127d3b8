using System;

namespace Common.Infrastructure.Extensions
{
    /// <summary>
    /// The double extensions.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// The default tolerance.
        /// </summary>
        public const double DefaultTolerance = 0.00001;

        /// <summary>
        /// The is close to.
        /// </summary>
        /// <param name="initialValue">
        /// The initial value.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="tolerance">
        /// The tolerance.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsCloseTo(this double initialValue, double value, double tolerance = DefaultTolerance)
        {
            // The equality check also makes the same infinity compare close; NaN is never close to
            // anything.
            if (initialValue == value)
            {
                return true;
            }

            // The tolerance's sign is ignored, and the bound is strict: with 0.00001, values
            // 0.00001 apart are not close.
            return Math.Abs(initialValue - value) < Math.Abs(tolerance);
        }

        /// <summary>
        /// The is not close to.
        /// </summary>
        /// <param name="initialValue">
        /// The initial value.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="tolerance">
        /// The tolerance.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsNotCloseTo(this double initialValue, double value, double tolerance = DefaultTolerance)
        {
            return !IsCloseTo(initialValue, value, tolerance);
        }

        /// <summary>
        /// Возвращает true, если значение близко к 1.
        /// </summary>
        public static bool ToBool(this double initialValue)
        {
            // Only values within 0.00001 of 1 are true; 2.0 or 0.99 are false.
            return IsCloseTo(initialValue, 1.0, DefaultTolerance);
        }
    }
}
