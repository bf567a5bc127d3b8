/*
 * Builds a lookup curve from control points using a natural cubic spline.
 * CreatePreparedSplineCurve clamps knots to the unit square, warps X by the exponent 1/power and
 * scales both axes by numElements. It then calls CreateSplineCurve, which gets knot second
 * derivatives from SecondDerivative and samples the spline at every integer X. The prepared method
 * reads that table back through the same warp, returning numElements+1 points with evenly spaced X
 * from 0 to 1 and Y in 0 to 1. PowerFunction stands apart and is not called by the other methods
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.Filters.Helpers
{
    public class SplineHelper
    {
        /// <summary>
        /// This is piecewise linear around 0.5. Power 0.5 gives 1, power 1 gives 0.25, and power 0
        /// gives 3.5.
        /// </summary>
        public static double PowerFunction(double power)
        {
            var delta = power - 0.5;

            if (delta > 0)
            {
                return 1 - delta*1.5;
            }

            return 1 - delta * 5;
        }

        /// <summary>
        /// Solves for the second derivative at each knot with natural end conditions, where the
        /// first and last are zero. Knots are expected in increasing X with distinct X values,
        /// since the rows divide by X gaps. Fewer than two points return null.
        /// </summary>
        public static double[] SecondDerivative(List<Point> points)
        {
            var n = points.Count;
            if (n <= 0 || n == 1)
            {
                return null;
            }
            
            // Row i keeps its sub-, main and super-diagonal coefficients in columns 0, 1 and 2.
            // result holds the right-hand side, the change in slope across knot i.
            double[,] matrix = new double[n, 3];
            double[] result = new double[n];
            matrix[0, 1] = 1;
            matrix[0, 0] = 0;
            matrix[0, 2] = 0;
           
            for (int i = 1; i < n - 1; i++)
            {
                Point P1 = points[i - 1];
                Point P2 = points[i];
                Point P3 = points[i + 1];
               
                matrix[i, 0] = (double)(P2.X - P1.X) / 6;
                matrix[i, 1] = (double)(P3.X - P1.X) / 3;
                matrix[i, 2] = (double)(P3.X - P2.X) / 6;

                result[i] = (double)(P3.Y - P2.Y) / (P3.X - P2.X) - (double)(P2.Y - P1.Y) / (P2.X - P1.X);
            }

            result[0] = 0;
            result[n - 1] = 0;

            matrix[n - 1, 1] = 1;
            matrix[n - 1, 0] = 0;
            matrix[n - 1, 2] = 0;

            // The forward sweep clears the sub-diagonal. For points (0,0), (1,1), (2,0), row 1 is
            // [1/6, 2/3, 1/6] with right-hand side -2, and it is unchanged because row 0 has no
            // super-diagonal.
            for (int i = 1; i < n; i++)
            {
                double k = matrix[i, 0] / matrix[i - 1, 1];
                matrix[i, 1] -= k * matrix[i - 1, 2];
                matrix[i, 0] = 0;
                result[i] -= k * result[i - 1];
            }

            // The backward sweep clears the super-diagonal, leaving a diagonal system. In the
            // example, row 1 keeps 2/3 and -2, so the final division gives second derivatives 0,
            // -3, 0.
            for (int i = n - 2; i >= 0; i--)
            {
                double k = matrix[i, 2] / matrix[i + 1, 1];
                matrix[i, 1] -= k * matrix[i + 1, 0];
                matrix[i, 2] = 0;
                result[i] -= k * result[i + 1];
            }

            var resultValue = new double[n];

            for (int i = 0; i < n; i++)
            {
                var g = result[i] / matrix[i, 1];
                resultValue[i]= g;
            }

            return resultValue;
        }

        public static double[] CreateSplineCurve(List<Point> points, int numElements)
        {
            // A single knot has no second derivatives; it gives a flat curve at its Y.
            double[] second = SecondDerivative(points) ?? new double[points.Count];
            // Zero knots give an empty array here and the method returns null.
            var length = second.Length;
            if (length < 1)
            {
                return null;
            }

            var values = new double[length];

            for (var i = 0; i < length; i++)
            {
                values[i] = second[i];
            }

            // The table is indexed by integer X from 0 to numElements inclusive.
            var result = new double[numElements + 1];

            for (var i = 0; i < length - 1; i++)
            {
                var P1 = points[i];
                var P2 = points[i + 1];

                // Each segment fills integer X from floor(P1.X) up to, but not including,
                // floor(P2.X). dx is the position within the segment, and the cubic term bends the
                // straight line by the two knot second derivatives.
                for (var xf = (int)P1.X; xf < (int)P2.X; xf++)
                {
                    var dx = (double)(xf - P1.X) / (P2.X - P1.X);
                    var revdx = 1 - dx;
                    var cb = dx;
                    var width = (P2.X - P1.X);
                    var distY = ((revdx * (P1.Y)) + (cb * (P2.Y))
                        + (width * width / 6) * (((revdx * revdx * revdx) - revdx) * values[i] + ((cb * cb * cb) - cb) * values[i + 1]));
                    // Y is clamped to 0..numElements before being normalised to 0..1.
                    distY = Math.Max(0, Math.Min(numElements, distY));
                    result[xf] = distY / numElements;
                }
            }

            var xmin = (int)points[0].X;
            var xmax = (int)points[(points.Count - 1)].X;
            var ymin = points[0].Y / numElements;
            var ymax = points[(points.Count - 1)].Y / numElements;

            // Before the first knot and after the last, the curve is flat at that knot's Y. The
            // final slot always takes the last knot's Y.
            if (xmin > 0)
            {
                for (var xf = 0; xf < xmin; xf++)
                {
                    result[xf] = ymin;
                }
            }

            if (xmax < numElements)
            {
                for (var xf = xmax; xf < numElements; xf++)
                {
                    result[xf] = ymax;
                }
            }

            result[numElements] = ymax;

            return result;
        }

        public static List<Point> CreatePreparedSplineCurve(List<Point> knots, int numElements, double power)
        {
            // An empty knot list returns null. A single knot yields a flat curve at its Y.
            if (knots.Count <= 0)
            {
                return null;
            }

            var list = new List<Point>(knots.Count);

            foreach (var knot in knots)
            {
                var knotX = Math.Min(1, Math.Max(0, knot.X));
                var knotY = Math.Min(1, Math.Max(0, knot.Y));
                // Power 2 moves a knot at X 0.25 to 0.5, stretching the low end of the curve.
                knotX = Math.Pow(knotX, (1 / power));

                knotX *= numElements;
                knotY *= numElements;

                list.Add(new Point(knotX, knotY));
            }


            var splineValues = CreateSplineCurve(list, numElements);

            var result = new List<Point>(numElements + 1);

            for (var i = 0; i < numElements + 1; i++)
            {
                // The sample index uses the same warp as the knots, and Floor keeps it within
                // 0..numElements. With numElements 255 and power 2, i=64 gives sqrt(64/255)*255 ≈
                // 127.75, so index 127 is read.
                var powFunc = Math.Floor(Math.Pow(((double)i / numElements), 1/power)*numElements);
                result.Add(new Point((double)i / numElements, splineValues[(int)powFunc]));
            }

            return result;
        }
    }
}
