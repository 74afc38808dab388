/*
 * Compares doubles by absolute difference against a fixed tolerance, strictly, so a gap equal to
 * or above the tolerance counts as unequal.
 */
using System;

namespace BribeNor.Extensions
{
    /// <summary>
    /// Tolerance comparisons for doubles, to a given number of decimal places.
    /// </summary>
    public static class DoubleExtensions
    {
        const double ThreeDigitTolerance = 0.001;
        const double FourDigitTolerance = 0.0001;
        const double FiveDigitTolerance = 0.00001;
        const double SixDigitTolerance = 0.000001;
        const double SevenDigitTolerance = 0.0000001;


        public static bool Equals3DigitPrecision(this double left, double right)
        {
            // Example: 2.0 and 2.0009 differ by 0.0009, which is under 0.001, so the result is
            // true; 2.0 and 2.0011 give false.
            return Math.Abs(left - right) < ThreeDigitTolerance;
        }

        public static bool Equals4DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < FourDigitTolerance;
        }

    }
}
