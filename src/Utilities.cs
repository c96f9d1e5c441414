/*
 * Compares doubles with a tolerance of 1e-15 times the larger magnitude; the not-equal test is its
 * negation.
 */
using System;
using System.Windows.Controls;
using static DalnoRel.Service.Parser.ParserCore.TraceEnum;



namespace DalnoRel.Service.Parser
{
    public class Utilities
    {
        public static bool IsDoubleEqual(double value1, double value2)
        {
            // For example, 1.0 and 1.0+2.2e-16 count as equal and 0 and 1e-300 do not, while NaN
            // or two equal infinities never compare equal because their difference is NaN.
            double epsilon = (Math.Max(Math.Abs(value1), Math.Abs(value2)) * 1E-15);
            return Math.Abs(value1 - value2) <= epsilon;
        }

        public static bool IsDoubleNotEqual(double value1, double value2)
        {
            return IsDoubleEqual(value1, value2) ? false : true;
        }
    }
}
