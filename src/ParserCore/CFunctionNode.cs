/*
 * Evaluates built-in function calls inside a parsed expression tree, from plain math such as sqrt
 * and sin to waveform generators such as triangle, PWM, trapezoid and stairstep. A call's
 * arguments hang off the node as a chain through Left: this node's Left is the first argument,
 * that argument's Left is the second, and so on. AddParameter appends to the chain, Calculate and
 * Statistic walk it in order, and ToString prints it back. Calculate switches on the stored
 * function id, evaluates only as many links as that function reads, and returns 0.0 when the chain
 * is too short or the id has no case. The static FUNCTIONS table ties each name to an id and a
 * parameter count, and Functions and GetParametrsCount build their lookups from it on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// Adds a function id to the named node. The name given to the base is what ToString prints,
    /// while the id alone picks the branch in Calculate and Statistic.
    /// </summary>
    public class CFunctionNode : CNamedNode
    {
        /// <summary>
        /// Holds a CSimpexToken.ETokenType value cast to int. Every switch below compares against
        /// those casts, so an id matching none of them makes Calculate return 0.0 and Statistic
        /// count nothing.
        /// </summary>
        private int m_nFunctionId;
        /// <summary>
        /// Only stores the id. Arguments are attached afterwards through AddParameter, so a freshly
        /// built node with a parameterised id evaluates to 0.0 until its chain holds enough links.
        /// </summary>
        public CFunctionNode(string sName, int Id) : base(sName)
        {
            m_nFunctionId = Id;
        }

        /// <summary>
        /// Computes the function's value from its current argument values. Arguments are evaluated
        /// in chain order, each before the next link is read. The result stays at its 0.0 default
        /// whenever a needed link is null, so a call with too few arguments yields 0.0 rather than
        /// throwing. Executor is passed unchanged to every argument's Calculate; within this method
        /// it is used directly only for the sqrt message.
        /// </summary>
        public override double Calculate(CExecutor Executor)
        {
            // Default result, returned as is for an unmatched id, a missing argument link or a
            // negative sqrt input.
            double dRes = 0.0;
            switch (m_nFunctionId)
            {
                // Needs no arguments, and any attached chain is ignored. The table lists this id
                // under both PI and pi with zero parameters.
                case (int)CSimpexToken.ETokenType.FunctionPi:
                    dRes = Math.PI;
                    break;
                // One-argument pattern shared by most of the math cases below: read Left, evaluate
                // it if present, and otherwise keep 0.0.
                case (int)CSimpexToken.ETokenType.FunctionSqrt:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dArg = pNext.Calculate(Executor);
                        // A negative input is reported through Executor.WriteText and leaves the
                        // result at 0.0, so sqrt(-4) returns 0 rather than NaN and evaluation of
                        // the enclosing expression carries on. A NaN input also fails this test
                        // and takes the message path.
                        if (dArg >= 0)
                        {
                            dRes = Math.Sqrt(dArg);
                        }
                        else
                        {
                            Executor.WriteText("Wrong value " + dArg.ToString() + " for sqrt function. Expected >= 0");
                        }
                    }
                    break;
                }
                // Two-argument pattern: the first link is the base and its Left is the exponent,
                // so power(2, 3) gives 8. The base is evaluated even when the exponent link is
                // missing, and the result then stays 0.0.
                case (int)CSimpexToken.ETokenType.FunctionPower:
                {
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        double dArg1 = pNext1.Calculate(Executor);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            double dArg2 = pNext2.Calculate(Executor);
                            dRes = Math.Pow(dArg1, dArg2);
                        }
                    }
                    break;
                }
                // Works in radians, as Math.Sin does, so sin(pi/2) gives 1.
                case (int)CSimpexToken.ETokenType.FunctionSin:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Sin(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Also in radians: cos(pi) gives -1.
                case (int)CSimpexToken.ETokenType.FunctionCos:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Cos(pNext.Calculate(Executor));
                    }
                    break;
                }
                // abs(-3.5) gives 3.5. A NaN argument passes through as NaN.
                case (int)CSimpexToken.ETokenType.FunctionAbs:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Abs(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Same one-argument shape as above, but the input is range-checked before
                // Math.Acos.
                case (int)CSimpexToken.ETokenType.FunctionAcos:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dArg = pNext.Calculate(Executor);
                        // Inputs outside [-1, 1] are clamped instead of producing NaN. Above 1 the
                        // result is acos(1) = 0, and below -1 it is acos(-1) = π, so acos(1.2)
                        // gives 0 and acos(-3) gives π. A NaN input fails both tests and reaches
                        // Math.Acos, which returns NaN.
                        if (dArg > 1)
                        {
                            dRes = 0.0;
                        }
                        else if (dArg < -1)
                        {
                            dRes = Math.PI;
                        }
                        else
                        {
                            dRes = Math.Acos(dArg);
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionAsin:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dArg = pNext.Calculate(Executor);
                        // Clamped like acos: above 1 gives asin(1) = π/2 and below -1 gives
                        // asin(-1) = -π/2, so asin(2) returns about 1.5708 instead of NaN.
                        if (dArg > 1)
                        {
                            dRes = Math.PI / 2.0;
                        }
                        else if (dArg < -1)
                        {
                            dRes = -Math.PI / 2.0;
                        }
                        else
                        {
                            dRes = Math.Asin(dArg);
                        }
                    }
                       break;
                }
                // Math.Atan needs no range guard; the result lies in (-π/2, π/2), and atan(1)
                // gives about 0.7854.
                case (int)CSimpexToken.ETokenType.FunctionAtan:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Atan(pNext.Calculate(Executor));
                    }
                    break;
                }
                // No guard is applied. Inputs near odd multiples of π/2 give very large
                // magnitudes, since π/2 is not exactly representable.
                case (int)CSimpexToken.ETokenType.FunctionTan:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Tan(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Rounds toward positive infinity, so ceiling(-1.5) gives -1 and ceiling(1.2)
                // gives 2.
                case (int)CSimpexToken.ETokenType.FunctionCeil:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Ceiling(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Rounds toward negative infinity, so floor(-1.5) gives -2, unlike truncate below.
                case (int)CSimpexToken.ETokenType.FunctionFloor:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Floor(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Math.Log is the natural logarithm. An input of 0 gives negative infinity and a
                // negative input gives NaN, with no message, unlike sqrt.
                case (int)CSimpexToken.ETokenType.FunctionLog:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Log(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Base-10 logarithm: log10(1000) gives 3. It handles 0 and negative input the same
                // way Math.Log does.
                case (int)CSimpexToken.ETokenType.FunctionLog10:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Log10(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Six arguments read in chain order. The first is reduced with % by the sixth,
                // shifted by the second and scaled by the fifth inside the sine. The third
                // multiplies sin(s)/s and the fourth is added as an offset.
                case (int)CSimpexToken.ETokenType.FunctionSinc:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                CExpressionNode pArg4 = pArg3.Left;
                                if (pArg4 != null)
                                {
                                    double fArg4 = pArg4.Calculate(Executor);
                                    CExpressionNode pArg5 = pArg4.Left;
                                    if (pArg5 != null)
                                    {
                                        double fArg5 = pArg5.Calculate(Executor);
                                        CExpressionNode pArg6 = pArg5.Left;
                                        if (pArg6 != null)
                                        {
                                            double fArg6 = pArg6.Calculate(Executor);
                                            // Because % keeps the dividend's sign, a negative
                                            // first argument gives a negative remainder. Example:
                                            // arguments 0.5, 0, 2, 1, 1, 10 give 0.5 % 10 = 0.5,
                                            // so s = π·0.5 ≈ 1.5708, sin(s)/s ≈ 0.6366, and the
                                            // result is 2·0.6366 + 1 ≈ 2.273.
                                            double fSincArg = Math.PI * ((fArg1 % fArg6) - fArg2) * fArg5;
                                            // At the centre sin(a)/a tends to 1, so the peak is amplitude plus offset.
                                            dRes = (fSincArg == 0) ? fArg3 + fArg4 : fArg3 * Math.Sin(fSincArg) / fSincArg + fArg4;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Six arguments: the first is reduced with % by the sixth and compared with the
                // second as the centre, the third is the width, the fourth scales the curve and
                // the fifth is added as an offset.
                case (int)CSimpexToken.ETokenType.FunctionGaussian:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                CExpressionNode pArg4 = pArg3.Left;
                                if (pArg4 != null)
                                {
                                    double fArg4 = pArg4.Calculate(Executor);
                                    CExpressionNode pArg5 = pArg4.Left;
                                    if (pArg5 != null)
                                    {
                                        double fArg5 = pArg5.Calculate(Executor);
                                        CExpressionNode pArg6 = pArg5.Left;
                                        if (pArg6 != null)
                                        {
                                            double fArg6 = pArg6.Calculate(Executor);
                                            // C# % keeps the sign of the first argument, so a
                                            // negative first argument yields a negative remainder
                                            // rather than wrapping into [0, sixth). A sixth
                                            // argument of 0 makes the remainder NaN.
                                            double fMod = (fArg1 % fArg6);
                                            // Example: arguments 3, 2, 1, 2, 0, 10 give fMod = 3,
                                            // exponent -(1)²/(2·1) = -0.5, and result 2·e^-0.5 ≈
                                            // 1.213. When the third argument is 0 the exponent
                                            // divides by zero: exp(-∞) = 0 leaves only the fifth
                                            // argument, and fMod equal to the second gives 0/0 and
                                            // NaN.
                                            dRes = fArg4 * Math.Exp(- (fMod - fArg2) * (fMod - fArg2) / (2 * fArg3 * fArg3)) + fArg5;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Math.Sign gives -1, 0 or 1 as an int, which is widened to double here.
                // Math.Sign(double) throws ArithmeticException for a NaN argument, so a NaN here
                // propagates as an exception rather than a value.
                case (int)CSimpexToken.ETokenType.FunctionSign:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Sign(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Rounds toward zero, so truncate(-1.5) gives -1 while floor(-1.5) gives -2.
                case (int)CSimpexToken.ETokenType.FunctionTruncate:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Truncate(pNext.Calculate(Executor));
                    }
                    break;
                }
                // exp(1) gives about 2.71828. Arguments above roughly 709 overflow to positive
                // infinity.
                case (int)CSimpexToken.ETokenType.FunctionExp:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        dRes = Math.Exp(pNext.Calculate(Executor));
                    }
                    break;
                }
                // Two arguments: the first is the position and the second a frequency. The wave
                // has period 1/frequency and runs between -1 and 1, using the floored Modulo so
                // negative positions wrap correctly.
                case (int)CSimpexToken.ETokenType.FunctionTriangle:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            // fRes is a quarter period and fRes1 a full period. Shifting by the
                            // quarter period puts the wave's zero crossing at position 0 and its
                            // peak a quarter period later.
                            double fRes = 0.25 / fArg2;
                            double fRes1 = 1 / fArg2;
                            // The shifted phase chooses the falling or the rising half.
                            // fRes1·fArg2 is 1 up to rounding, so each branch reduces to
                            // Modulo(2·(x − quarter), period)·2·f − 1, with the sign flipped on
                            // the rising half.
                            if (Modulo((fArg1 - fRes), fRes1) >= fRes1 / 2)
                            {
                                // Trace at frequency 1 (quarter 0.25, period 1): x = 0 gives
                                // Modulo(-0.25) = 0.75 ≥ 0.5, so Modulo(-0.5) = 0.5, then 0.5·2 −
                                // 1 = 0. x = 0.75 gives Modulo(0.5) = 0.5 ≥ 0.5, so Modulo(1) = 0,
                                // then 0 − 1 = -1.
                                dRes = Modulo(2 * (fArg1 - fRes), fRes1) * 2 * fArg2 - fRes1 * fArg2;
                            }
                            else
                            {
                                // Trace at frequency 1: x = 0.25 gives Modulo(0) = 0 < 0.5, so
                                // −(0·2 − 1) = 1, the peak. x = 0.5 gives Modulo(0.25) < 0.5, so
                                // −(Modulo(0.5)·2 − 1) = 0.
                                dRes = -(Modulo(2 * (fArg1 - fRes), fRes1) * 2 * fArg2 - fRes1 * fArg2);
                            }
                        }
                    }
                      break;
                }
                // Two arguments, position and frequency. The output is 1 for the first half of
                // each period and -1 for the second half.
                case (int)CSimpexToken.ETokenType.FunctionSquare:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            // fArg22 is the period. A frequency of 0 makes it infinite, and the
                            // Modulo below then yields NaN, which sends the result to -1.
                            double fArg22 = 1 / fArg2;
                            // Example with frequency 2 (period 0.5): position 0.1 gives Modulo 0.1
                            // < 0.25, so 1, and position 0.3 gives 0.3 ≥ 0.25, so -1. A negative
                            // position wraps through the floored Modulo, so -0.1 maps to 0.4 and
                            // gives -1.
                            if (Modulo(fArg1, fArg22) < fArg22 / 2)
                            {
                                dRes = 1;
                            }
                            else
                            {
                                dRes = -1;
                            }
                        }
                    }
                      break;
                }
                // Three arguments: position, frequency and duty fraction. The output is 1 for the
                // first duty share of each period and -1 otherwise.
                case (int)CSimpexToken.ETokenType.FunctionPWM:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);

                                // A duty that Utilities.IsDoubleEqual treats as 0 forces -1
                                // without computing the period. Otherwise a tiny duty could still
                                // give 1 right at the start of each period, where Modulo returns
                                // 0.
                                if (Utilities.IsDoubleEqual(fArg3, 0))
                                {
                                    dRes = -1;
                                }
                                else
                                {
                                    double fArg22 = 1 / fArg2;
                                    // Example with frequency 1 and duty 0.25: position 0.2 gives
                                    // 0.2 < 0.25, so 1, and position 0.3 gives -1. A duty of 1 or
                                    // more keeps the output at 1 for positive periods, since
                                    // Modulo stays below the period.
                                    if (Modulo(fArg1, fArg22) < (fArg22 * fArg3))
                                    {
                                        dRes = 1;
                                    }
                                        else
                                        {
                                        dRes = -1;
                                        }
                                }
                            }
                        }
                    }
                    break;
                }
                // One argument, the limit L. NextDouble is in [0, 1), so subtracting 0.5 and
                // scaling by 2L gives a value in [-L, L). For L = 3 the range is [-3, 3), and a
                // negative L mirrors that range.
                case (int)CSimpexToken.ETokenType.FunctionRandom:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dLimits = pNext.Calculate(Executor);
                        // Draws from the one static generator shared by every function node, so
                        // each evaluation gives a new value and repeated Calculate calls are not
                        // reproducible.
                        dRes = (m_RandomClass.NextDouble() - 0.5) * dLimits * 2;
                    }
                    break;
                }
                // Three arguments: a value and the lower and upper bounds of an inclusive window.
                // Gives 1 inside the window and 0 outside.
                case (int)CSimpexToken.ETokenType.FunctionMaskOn:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                // Both bounds are inclusive, so MaskOn(2, 2, 5) gives 1. If the
                                // lower bound exceeds the upper bound no value fits, and the
                                // result is always 0. NaN fails both comparisons and counts as
                                // outside.
                                if (fArg1 >= fArg2 && fArg1 <= fArg3)
                                {
                                    dRes = 1;
                                }
                                else
                                {
                                    dRes = 0;
                                }
                            }
                        }
                    }
                      break;
                }
                // Inverse of MaskOn, with the same inclusive window: 0 inside and 1 outside, so
                // MaskOff(6, 2, 5) gives 1.
                case (int)CSimpexToken.ETokenType.FunctionMaskOff:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                if (fArg1 >= fArg2 && fArg1 <= fArg3)
                                {
                                    dRes = 0;
                                }
                                else
                                {
                                    dRes = 1;
                                }
                            }
                        }
                    }
                      break;
                }
                // Four arguments: a value, an inclusive window, and the level returned inside it.
                // Outside the window the result is 0, so MaskInRange(3, 2, 5, 7) gives 7 and
                // MaskInRange(6, 2, 5, 7) gives 0.
                case (int)CSimpexToken.ETokenType.FunctionMaskInRange:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                CExpressionNode pArg4 = pArg3.Left;
                                if (pArg4 != null)
                                {
                                    double fArg4 = pArg4.Calculate(Executor);
                                    if (fArg1 >= fArg2 && fArg1 <= fArg3)
                                    {
                                        dRes = fArg4;
                                    }
                                    else
                                    {
                                        dRes = 0;
                                    }
                                }
                            }
                        }
                    }
                      break;
                }
                // Mirror of MaskInRange: 0 inside the inclusive window and the fourth argument
                // outside it, so MaskOutRange(6, 2, 5, 7) gives 7.
                case (int)CSimpexToken.ETokenType.FunctionMaskOutRange:
                {
                    CExpressionNode pArg1 = Left;
                    if (pArg1 != null)
                    {
                        double fArg1 = pArg1.Calculate(Executor);
                        CExpressionNode pArg2 = pArg1.Left;
                        if (pArg2 != null)
                        {
                            double fArg2 = pArg2.Calculate(Executor);
                            CExpressionNode pArg3 = pArg2.Left;
                            if (pArg3 != null)
                            {
                                double fArg3 = pArg3.Calculate(Executor);
                                CExpressionNode pArg4 = pArg3.Left;
                                if (pArg4 != null)
                                {
                                    double fArg4 = pArg4.Calculate(Executor);
                                    if (fArg1 >= fArg2 && fArg1 <= fArg3)
                                    {
                                        dRes = 0;
                                    }
                                    else
                                    {
                                        dRes = fArg4;
                                    }
                                }
                            }
                        }
                    }
                      break;
                }
                // Three arguments: position, slope and end of the ramp. The result is 0 before
                // position 0, rises linearly up to the end, then holds the value reached there.
                case (int)CSimpexToken.ETokenType.FunctionRamp:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                // Example with slope 2 and end 5: position -1 gives 0, position 3
                                // gives 3·2 = 6, and position 7 gives 2·5 = 10. Both middle bounds
                                // are inclusive, so the ramp and the hold meet at 10 without a
                                // jump.
                                if (fFuncArg1 < 0)
                                {
                                    dRes = 0;
                                }
                                else if (fFuncArg1 >= 0 && fFuncArg1 <= fFuncArg3)
                                {
                                    dRes = fFuncArg1 * fFuncArg2;
                                }
                                else
                                {
                                    dRes = fFuncArg2 * fFuncArg3;
                                }
                            }
                        }
                    }
                    break;
                }
                // Six arguments: position, start level, end level, and three durations (delay,
                // ramp and hold) whose sum is the repeat period. The level sits at the start
                // value, moves linearly to the end value over the ramp, then holds until the
                // period repeats.
                case (int)CSimpexToken.ETokenType.FunctionN6705Ramp:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            // The pattern restarts every fWholeTime. A total of 0
                                            // makes the % below return NaN.
                                            double fWholeTime = fFuncArg4 + fFuncArg5 + fFuncArg6;
                                            // Uses C# %, not the floored Modulo, so negative
                                            // positions would wrap the wrong way; the next test
                                            // therefore returns 0 for them before fModulo is used.
                                            double fModulo = fFuncArg1 % fWholeTime;
                                            // Example with start 0, end 10 and durations 1, 2, 1
                                            // (period 4): position 2 gives remainder 2, past the
                                            // delay and before the hold, so the ramp branch gives
                                            // (10 − 0)/2·(2 − 1) + 0 = 5. Position 3.5 gives 10,
                                            // and position 5 wraps to 1 and gives 0.
                                            if (fFuncArg1 < 0)
                                            {
                                                dRes = 0;
                                            }
                                            else if (fModulo <= fFuncArg4)
                                            {
                                                // The end of the delay is inclusive, so a remainder
                                                // exactly equal to the delay still gives the start
                                                // level.
                                                dRes = fFuncArg2;
                                            }
                                            else if (fModulo <= fWholeTime && fModulo >= fFuncArg4 + fFuncArg5 || fFuncArg5 <= 0)
                                            {
                                                // && binds tighter than ||, so this branch is taken
                                                // either when the remainder is in the hold part or
                                                // when the ramp duration is not positive. The second
                                                // case turns the ramp into an instant step and keeps
                                                // the division below from seeing a zero duration.
                                                dRes = fFuncArg3;
                                            }
                                            else
                                            {
                                                // Linear interpolation from the start level at the
                                                // end of the delay to the end level after the ramp
                                                // duration. With the example numbers, remainder 2.5
                                                // gives 5·1.5 = 7.5.
                                                dRes = (fFuncArg3 - fFuncArg2) / fFuncArg5 * (fModulo - fFuncArg4) + fFuncArg2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Eight arguments: position, height, base level, then delay, rise, high, fall and
                // low durations whose sum is the period. The level starts at the base, rises by
                // height, holds, falls back and stays at the base until the period repeats.
                case (int)CSimpexToken.ETokenType.FunctionTrapezoid:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            CExpressionNode pFuncArg7 = pFuncArg6.Left;
                                            if (pFuncArg7 != null)
                                            {
                                                double fFuncArg7 = pFuncArg7.Calculate(Executor);
                                                CExpressionNode pFuncArg8 = pFuncArg7.Left;
                                                if (pFuncArg8 != null)
                                                {
                                                    double fFuncArg8 = pFuncArg8.Calculate(Executor);

                                                    // Period of the whole shape. The other two sums
                                                    // below mark the end of the rise and the end of the
                                                    // fall.
                                                    double fWholeTime = fFuncArg4 + fFuncArg5 + fFuncArg6 + fFuncArg7 + fFuncArg8;
                                                    double fFuncArgFirstY = fFuncArg4 + fFuncArg5;
                                                    double fFuncArgFirstSecY = fFuncArgFirstY + fFuncArg6 + fFuncArg7;
                                                    // As with ramp2, C# % keeps the sign of the
                                                    // position, which is why negative positions are
                                                    // handled first below.
                                                    double fModulo = fFuncArg1 % fWholeTime;

                                                    // Example with height 4, base 1 and durations 1, 2,
                                                    // 1, 2, 1 (period 7, rise ends at 3, fall ends at
                                                    // 6). Position 2 is on the rise and gives 3,
                                                    // position 3.5 is on the high part and gives 5,
                                                    // position 5 is on the fall and gives 3, and
                                                    // position 6.5 gives 1.
                                                    if (fFuncArg1 < 0)
                                                    {
                                                        dRes = 0;
                                                    }
                                                    else if (fModulo <= fFuncArg4)
                                                    {
                                                        // Delay part, end inclusive: the base level.
                                                        dRes = fFuncArg3;
                                                    }
                                                    else if ((fModulo >= fFuncArgFirstY) && (fModulo <= fFuncArgFirstY + fFuncArg6))
                                                    {
                                                        // High part, from the end of the rise to the end of
                                                        // the high duration, both inclusive: base plus
                                                        // height.
                                                        dRes = fFuncArg2 + fFuncArg3;
                                                    }
                                                    else if ((fModulo >= fFuncArgFirstSecY) && (fModulo <= fFuncArgFirstSecY + fFuncArg8))
                                                    {
                                                        // Low tail after the fall: back to the base level.
                                                        dRes = fFuncArg3;
                                                    }
                                                    else if (fModulo <= fFuncArgFirstY)
                                                    {
                                                        // Reached only after the high and low tests failed,
                                                        // so a remainder at or before the end of the rise
                                                        // here lies in the rise. Slope is height/rise, so
                                                        // with the example numbers, remainder 2 gives 4/2·(2
                                                        // − 1) + 1 = 3.
                                                        dRes = fFuncArg2 / fFuncArg5 * (fModulo - fFuncArg4) + fFuncArg3;
                                                    }
                                                    else
                                                    {
                                                        // Falling part: starts at base plus height when the
                                                        // high part ends and drops at height/fall per unit.
                                                        // With the example numbers, remainder 5 gives −2·(5
                                                        // − 4) + 5 = 3.
                                                        dRes = -(fFuncArg2 / fFuncArg7) * (fModulo - (fFuncArgFirstY + fFuncArg6)) + fFuncArg2 + fFuncArg3;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Six arguments: position, pulse height, base level, and three durations (before,
                // during and after the pulse) whose sum is the period. Output is base plus height
                // only while inside the middle duration.
                case (int)CSimpexToken.ETokenType.FunctionPulse:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            // The period is the sum of the three durations, and
                                            // positions repeat through C# % after the negative
                                            // check below.
                                            double fWholeTime = fFuncArg4 + fFuncArg5 + fFuncArg6;
                                            double fModulo = fFuncArg1 % fWholeTime;
                                            if (fFuncArg1 < 0)
                                            {
                                                dRes = 0;
                                            }
                                            else if (fModulo <= fFuncArg4)
                                            {
                                                // Before the pulse, end inclusive: base level.
                                                dRes = fFuncArg3;
                                            }
                                            else if ((fModulo >= fFuncArg4 + fFuncArg5))
                                            {
                                                // At or after the pulse ends: base level again, so
                                                // both edges of the pulse belong to the base.
                                                dRes = fFuncArg3;
                                            }
                                            else
                                            {
                                                // Example with height 5, base 1 and durations 1, 2,
                                                // 1 (period 4): position 2 gives 6, while positions
                                                // 0.5, 1 and 3.5 give 1.
                                                dRes = fFuncArg2 + fFuncArg3;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Two arguments: a value and a cap. The result is the smaller of the two, so
                // CutOff(7, 5) gives 5 and CutOff(3, 5) gives 3.
                case (int)CSimpexToken.ETokenType.FunctionCutOff:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dArg1 = pNext.Calculate(Executor);
                        CExpressionNode pNext2 = pNext.Left;
                        if (pNext2 != null)
                        {
                            double dArg2 = pNext2.Calculate(Executor);
                            // A NaN value fails this test and is returned unchanged; a NaN cap
                            // with a numeric value also returns the value.
                            if (dArg1 >= dArg2)
                            {
                                dRes = dArg2;
                            }
                            else
                            {
                                dRes = dArg1;
                            }
                        }
                    }
                      break;
                }
                // Two arguments: a value and a floor. The result is the larger of the two, so
                // CutOn(3, 5) gives 5 and CutOn(7, 5) gives 7.
                case (int)CSimpexToken.ETokenType.FunctionCutOn:
                {
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        double dArg1 = pNext.Calculate(Executor);
                        CExpressionNode pNext2 = pNext.Left;
                        if (pNext2 != null)
                        {
                            double dArg2 = pNext2.Calculate(Executor);
                            if (dArg1 <= dArg2)
                            {
                                dRes = dArg2;
                            }
                            else
                            {
                                dRes = dArg1;
                            }
                        }
                    }
                      break;
                }
                // Five arguments: time, amplitude, carrier frequency, modulation frequency and
                // depth. The formula factors to amplitude·sin(2π·t·carrier)·(1 +
                // depth·sin(2π·t·modulation)).
                case (int)CSimpexToken.ETokenType.FunctionAM:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        // Example: time 0.25, amplitude 2, carrier 1, modulation 1
                                        // and depth 0.5 give both sines equal to 1, so 2·1 +
                                        // 2·0.5·1·1 = 3. A depth of 0 leaves a plain sine.
                                        dRes = fFuncArg2 * Math.Sin(2.0 * Math.PI * fFuncArg1 * fFuncArg3) + fFuncArg2 * fFuncArg5 * Math.Sin(2.0 * Math.PI * fFuncArg1 * fFuncArg3) * Math.Sin(2.0 * Math.PI * fFuncArg1 * fFuncArg4);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Ties return the first argument. With a NaN first argument the test fails and the
                // second is returned.
                case (int)CSimpexToken.ETokenType.FunctionMax:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            if (fFuncArg1 >= fFuncArg2)
                            {
                                dRes = fFuncArg1;
                            }
                            else
                            {
                                dRes = fFuncArg2;
                            }
                        }
                    }
                      break;
                }
                // Ties return the first argument, and NaN handling matches max: a NaN first
                // argument returns the second.
                case (int)CSimpexToken.ETokenType.FunctionMin:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            if (fFuncArg1 <= fFuncArg2)
                            {
                                dRes = fFuncArg1;
                            }
                            else
                            {
                                dRes = fFuncArg2;
                            }
                        }
                    }
                      break;
                }
                // Six arguments: time, start level, target level, delay, approach duration, and
                // time constant. The delay plus the approach duration form the repeat period.
                // After the delay the level moves toward the target as 1 − e^(−t/τ).
                case (int)CSimpexToken.ETokenType.FunctionExponential:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            // The period restarts the curve at the start level. A
                                            // total of 0 makes the remainder NaN, every comparison
                                            // fails, and the result becomes NaN.
                                            double fWholeTime = fFuncArg4 + fFuncArg5;
                                            double fFuncMap = fFuncArg1 % fWholeTime;
                                            // A time constant treated as 0 by
                                            // Utilities.IsDoubleEqual holds the start level
                                            // instead of dividing by zero. A negative time keeps a
                                            // negative remainder and also stays at the start level
                                            // when the delay is not negative.
                                            if (fFuncMap < fFuncArg4 || Utilities.IsDoubleEqual(fFuncArg6, 0))
                                            {
                                                dRes = fFuncArg2;
                                            }
                                            else if (fFuncArg2 <= fFuncArg3)
                                            {
                                                // Rising case. Example with start 0, target 10,
                                                // delay 1, approach 5 and τ 1: time 2 gives 10·(1 −
                                                // e^-1) ≈ 6.32. Time 6 wraps to 0 and gives 0 again,
                                                // so the target is never reached exactly.
                                                dRes = (fFuncArg3 - fFuncArg2) * (1 - Math.Exp(-(fFuncMap - fFuncArg4) / fFuncArg6)) + fFuncArg2;
                                            }
                                            else
                                            {
                                                // Falling case: algebraically the same curve, start
                                                // + (target − start)·(1 − e^(−t/τ)). With start 10
                                                // and target 0 at time 2 it gives 10 − 6.32 ≈ 3.68.
                                                dRes = (fFuncArg2 - fFuncArg3) * (Math.Exp(-(fFuncMap - fFuncArg4) / fFuncArg6) - 1) + fFuncArg2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Six arguments: time, start frequency, end frequency, sweep duration, amplitude
                // and offset. Output is a sine whose frequency rises linearly from the start to
                // the end frequency over each sweep, then restarts.
                case (int)CSimpexToken.ETokenType.FunctionSwept:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            // Phase acceleration: the phase derivative fRad·t +
                                            // 2π·start equals 2π·(start + (end −
                                            // start)·t/duration), so the frequency reaches the end
                                            // value when t equals the duration.
                                            double fRad = 2 * Math.PI * (fFuncArg3 - fFuncArg2) / fFuncArg4;
                                            double fAngularPosition = 2 * Math.PI * fFuncArg2;
                                            // Time wraps with C# %, so negative times keep their
                                            // sign and the chirp runs in the negative direction. A
                                            // zero duration gives NaN here and an infinite fRad
                                            // above.
                                            double fFuncArg1Map = fFuncArg1 % fFuncArg4;
                                            // Example with start 1, end 3, duration 2, amplitude 1
                                            // and offset 0: fRad = 2π, and at time 1 the phase is
                                            // 2π·1/2 + 2π·1 = 3π, so the result is sin(3π) ≈ 0.
                                            dRes = fFuncArg5 * Math.Sin(fRad * (fFuncArg1Map) * (fFuncArg1Map) / 2 + fAngularPosition * (fFuncArg1Map)) + fFuncArg6;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                // Two arguments: position and frequency. The output rises from 0 toward 1 over
                // each period 1/frequency and drops back, and is 0 for negative positions.
                case (int)CSimpexToken.ETokenType.FunctionSawTooth:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            // fTime·fArg2 is 1 up to rounding, so the final product reduces to the
                            // fractional part computed next.
                            double fTime = 1 / fFuncArg2;
                            // Fractional part of frequency·position, in [0, 1). Example with
                            // frequency 2: position 0.3 gives 0.6, and position 0.7 gives 1.4 − 1
                            // = 0.4.
                            double fTemp = fFuncArg2 * fFuncArg1 - Math.Floor(fFuncArg2 * fFuncArg1);
                            // Negative positions are forced to 0, even though the fractional part
                            // above would still be in [0, 1) for them.
                            if (fFuncArg1 >= 0)
                            {
                                dRes = fTemp * fTime * fFuncArg2;
                            }
                            else
                            {
                                dRes = 0;
                            }
                        }
                    }
                    break;
                }
                // Seven arguments: position, start level, step height, step count, delay, climb
                // duration and hold duration. The last three sum to the period. The level climbs
                // from the start level in equal steps to the start plus count·height, holds, then
                // restarts.
                case (int)CSimpexToken.ETokenType.FunctionStairStep:
                {
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        double fFuncArg1 = pFuncArg1.Calculate(Executor);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            double fFuncArg2 = pFuncArg2.Calculate(Executor);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                double fFuncArg3 = pFuncArg3.Calculate(Executor);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    double fFuncArg4 = pFuncArg4.Calculate(Executor);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        double fFuncArg5 = pFuncArg5.Calculate(Executor);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            double fFuncArg6 = pFuncArg6.Calculate(Executor);
                                            CExpressionNode pFuncArg7 = pFuncArg6.Left;
                                            if (pFuncArg7 != null)
                                            {
                                                double fFuncArg7 = pFuncArg7.Calculate(Executor);

                                                // One full cycle: delay, then climb, then hold at
                                                // the top level.
                                                double fWholeTime = fFuncArg5 + fFuncArg6 + fFuncArg7;

                                                // C# % keeps the position's sign, so negative
                                                // positions give negative remainders and fall into
                                                // the start-level branch when the delay is not
                                                // negative.
                                                double fFuncMap = fFuncArg1 % fWholeTime;

                                                // Top level after every step has been taken. With
                                                // start 0, height 1 and count 3 it is 3.
                                                double fTemp1 = fFuncArg2 + fFuncArg3 * fFuncArg4;

                                                // Before the climb starts, or when the step count is
                                                // treated as 0, the level stays at the start value.
                                                if ((fFuncMap < fFuncArg5) || Utilities.IsDoubleEqual(fFuncArg4, 0))
                                                {
                                                    dRes = fFuncArg2;
                                                }
                                                else if (fFuncMap >= fFuncArg5 + fFuncArg6)
                                                {
                                                    // At or past the end of the climb, through the hold:
                                                    // the top level.
                                                    dRes = fTemp1;
                                                }
                                                else
                                                {
                                                    // Time already spent in the climb.
                                                    double fTemp = fFuncMap - fFuncArg5;
                                                    double fTemp2 = 0;
                                                    // The guard keeps the division defined. With a zero
                                                    // climb duration this branch cannot normally be
                                                    // reached, because the remainder cannot be both at
                                                    // least the delay and below delay + 0.
                                                    if (Utilities.IsDoubleNotEqual(fFuncArg6, 0))
                                                    {
                                                        fTemp2 = fTemp / fFuncArg6;
                                                    }

                                                    // The climb is split into count + 1 equal slots and
                                                    // floor picks the slot index. Example with start 0,
                                                    // height 1, count 3, delay 1, climb 4, hold 1:
                                                    // position 2 gives elapsed 1, fraction 0.25 and
                                                    // floor(0.25·4) = 1, so level 1. Position 4.5 gives
                                                    // fraction 0.875 and floor(3.5) = 3, so level 3.
                                                    double fTemp3 = Math.Floor(fTemp2 * (fFuncArg4 + 1));
                                                    dRes = fFuncArg2 + fTemp3 * fFuncArg3;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
            // Every branch only assigns dRes, so control always arrives here with either a
            // computed value or 0.0.
            return dRes;
        }
        /// <summary>
        /// Tallies function usage across the subtree without evaluating anything. This node's
        /// counter goes up once, then each argument link present is visited in chain order so
        /// nested calls are counted too. A call with a short chain still counts once. FunctionPi
        /// has no case here, so pi adds nothing. The ref parameter lets counts made in nested calls
        /// reach the caller's instance even if FormulaStatistic is a value type.
        /// </summary>
        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            switch (m_nFunctionId)
            {
                // One-argument pattern, repeated for the other single-argument functions below:
                // count, then recurse into the first link only. A further link hanging off that
                // argument is not visited by this node.
                case (int)CSimpexToken.ETokenType.FunctionSqrt:
                {
                    formulaStatistic.SqrtCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                // Two-link pattern, also used by triangle, square, cutoff, cuton, max, min and
                // sawtooth. Each link is visited before its Left is read, matching the order
                // Calculate evaluates them.
                case (int)CSimpexToken.ETokenType.FunctionPower:
                {
                    formulaStatistic.PowerCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                     break;
                }
                case (int)CSimpexToken.ETokenType.FunctionSin:
                {
                    formulaStatistic.SinCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                     break;
                }
                case (int)CSimpexToken.ETokenType.FunctionCos:
                {
                    formulaStatistic.CosCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionAbs:
                {
                    formulaStatistic.AbsCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionAcos:
                {
                    formulaStatistic.AcosCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionAsin:
                {
                    formulaStatistic.AsinCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionAtan:
                {
                    formulaStatistic.AtanCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionTan:
                {
                    formulaStatistic.TanCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionCeil:
                {
                    formulaStatistic.CeilCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionFloor:
                {
                    formulaStatistic.FloorCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionLog:
                {
                    formulaStatistic.LogCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionLog10:
                {
                    formulaStatistic.Log10Count++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                      break;
                }
                // Six-link walk with the same shape as Calculate's sinc branch; the walk stops at
                // the first null link.
                case (int)CSimpexToken.ETokenType.FunctionSinc:
                {
                    formulaStatistic.SincCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pNext4 = pNext3.Left;
                                if (pNext4 != null)
                                {
                                    pNext4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pNext5 = pNext4.Left;
                                    if (pNext5 != null)
                                    {
                                        pNext5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pNext6 = pNext5.Left;
                                        if (pNext6 != null)
                                        {
                                            pNext6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionGaussian:
                {
                    formulaStatistic.GaussianCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pNext4 = pNext3.Left;
                                if (pNext4 != null)
                                {
                                    pNext4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pNext5 = pNext4.Left;
                                    if (pNext5 != null)
                                    {
                                        pNext5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pNext6 = pNext5.Left;
                                        if (pNext6 != null)
                                        {
                                            pNext6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionSign:
                {
                    formulaStatistic.SignCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionTruncate:
                {
                    formulaStatistic.TruncateCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionExp:
                {
                    formulaStatistic.ExpCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionTriangle:
                {
                    formulaStatistic.TriangleCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionSquare:
                {
                    formulaStatistic.SquareCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                // Three links, matching the three arguments Calculate reads for PWM. MaskOn,
                // MaskOff and ramp follow the same shape.
                case (int)CSimpexToken.ETokenType.FunctionPWM:
                {
                    formulaStatistic.PWMCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionRandom:
                {
                    formulaStatistic.RandomCount++;
                    CExpressionNode pNext = Left;
                    if (pNext != null)
                    {
                        pNext.Statistic(Executor, ref formulaStatistic);
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionMaskOn:
                {
                    formulaStatistic.MaskOnCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                            }
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionMaskOff:
                {
                    formulaStatistic.MaskOffCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                            }
                        }
                    }
                      break;
                }
                // The order of cases in this switch has no effect. MaskOutRange appears before
                // MaskInRange here, unlike in Calculate.
                case (int)CSimpexToken.ETokenType.FunctionMaskOutRange:
                {
                    formulaStatistic.MaskOutRangeCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pNext4 = pNext3.Left;
                                if (pNext4 != null)
                                {
                                    pNext4.Statistic(Executor, ref formulaStatistic);
                                }
                            }
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionMaskInRange:
                {
                    formulaStatistic.MaskInRangeCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pNext3 = pNext2.Left;
                            if (pNext3 != null)
                            {
                                pNext3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pNext4 = pNext3.Left;
                                if (pNext4 != null)
                                {
                                    pNext4.Statistic(Executor, ref formulaStatistic);
                                }
                            }
                        }
                    }
                      break;
                }
                // Visits the three ramp arguments. Each nested call inside them adds to its own
                // counter through the same formulaStatistic.
                case (int)CSimpexToken.ETokenType.FunctionRamp:
                {
                    formulaStatistic.RampCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionN6705Ramp:
                {
                    formulaStatistic.N6705RampCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                      break;
                }
                // Visits all eight trapezoid links, the longest chain any function here reads.
                case (int)CSimpexToken.ETokenType.FunctionTrapezoid:
                {
                    formulaStatistic.TrapezoidCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                            CExpressionNode pFuncArg7 = pFuncArg6.Left;
                                            if (pFuncArg7 != null)
                                            {
                                                pFuncArg7.Statistic(Executor, ref formulaStatistic);
                                                CExpressionNode pFuncArg8 = pFuncArg7.Left;
                                                if (pFuncArg8 != null)
                                                {
                                                    pFuncArg8.Statistic(Executor, ref formulaStatistic);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionPulse:
                {
                    formulaStatistic.PulseCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionCutOff:
                {
                    formulaStatistic.CutOffCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionCutOn:
                {
                    formulaStatistic.CutOnCount++;
                    CExpressionNode pNext1 = Left;
                    if (pNext1 != null)
                    {
                        pNext1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pNext2 = pNext1.Left;
                        if (pNext2 != null)
                        {
                            pNext2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                // AM reads five links, one fewer than the six-argument waveforms around it.
                case (int)CSimpexToken.ETokenType.FunctionAM:
                {
                    formulaStatistic.AMCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionMax:
                {
                    formulaStatistic.MaxCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionMin:
                {
                    formulaStatistic.MinCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                case (int)CSimpexToken.ETokenType.FunctionExponential:
                {
                    formulaStatistic.ExponentialCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionSwept:
                {
                    formulaStatistic.SweptCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                case (int)CSimpexToken.ETokenType.FunctionSawTooth:
                {
                    formulaStatistic.SawToothCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                        }
                    }
                      break;
                }
                // Visits the seven stairstep links in the order Calculate evaluates them.
                case (int)CSimpexToken.ETokenType.FunctionStairStep:
                {
                    formulaStatistic.StairStepCount++;
                    CExpressionNode pFuncArg1 = Left;
                    if (pFuncArg1 != null)
                    {
                        pFuncArg1.Statistic(Executor, ref formulaStatistic);
                        CExpressionNode pFuncArg2 = pFuncArg1.Left;
                        if (pFuncArg2 != null)
                        {
                            pFuncArg2.Statistic(Executor, ref formulaStatistic);
                            CExpressionNode pFuncArg3 = pFuncArg2.Left;
                            if (pFuncArg3 != null)
                            {
                                pFuncArg3.Statistic(Executor, ref formulaStatistic);
                                CExpressionNode pFuncArg4 = pFuncArg3.Left;
                                if (pFuncArg4 != null)
                                {
                                    pFuncArg4.Statistic(Executor, ref formulaStatistic);
                                    CExpressionNode pFuncArg5 = pFuncArg4.Left;
                                    if (pFuncArg5 != null)
                                    {
                                        pFuncArg5.Statistic(Executor, ref formulaStatistic);
                                        CExpressionNode pFuncArg6 = pFuncArg5.Left;
                                        if (pFuncArg6 != null)
                                        {
                                            pFuncArg6.Statistic(Executor, ref formulaStatistic);
                                            CExpressionNode pFuncArg7 = pFuncArg6.Left;
                                            if (pFuncArg7 != null)
                                            {
                                                pFuncArg7.Statistic(Executor, ref formulaStatistic);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// This override leaves the node unchanged; a function node's value comes only from
        /// Calculate over its arguments.
        /// </summary>
        public override void ReplaceData(double data)
        {

        }
        /// <summary>
        /// Floored remainder whose sign follows Divisor, unlike the C# % operator used elsewhere in
        /// this class, whose sign follows the dividend. Example: Modulo(-1, 4) = -1 −
        /// floor(-0.25)·4 = -1 + 4 = 3, while -1 % 4 = -1. A Divisor of 0 makes the division
        /// infinite or NaN and the result NaN.
        /// </summary>
        private double Modulo(double Quotient, double Divisor)
        {
            return Quotient - Math.Floor(Quotient / Divisor) * Divisor;
        }
        /// <summary>
        /// One generator shared by all function nodes, created with the class's static fields.
        /// Draws from any node advance the same sequence.
        /// </summary>
        private static Random m_RandomClass = new Random();
        /// <summary>
        /// Source table for name, id and parameter-count lookups. Each count equals the number of
        /// links the matching Calculate branch reads; trapezoid, for instance, declares 8 and reads
        /// eight. PI and pi share one id, so name lookups see both spellings while
        /// GetParametrsCount keeps a single count for that id.
        /// </summary>
        private static CFunctionDescription[] FUNCTIONS = new CFunctionDescription[]
        {
            new CFunctionDescription("PI", CSimpexToken.ETokenType.FunctionPi, 0),
            new CFunctionDescription("pi", CSimpexToken.ETokenType.FunctionPi, 0),
            new CFunctionDescription("sqrt", CSimpexToken.ETokenType.FunctionSqrt, 1),
            new CFunctionDescription("power", CSimpexToken.ETokenType.FunctionPower, 2),
            new CFunctionDescription("sin", CSimpexToken.ETokenType.FunctionSin, 1),
            new CFunctionDescription("cos", CSimpexToken.ETokenType.FunctionCos, 1),
            new CFunctionDescription("abs", CSimpexToken.ETokenType.FunctionAbs, 1),
            new CFunctionDescription("asin", CSimpexToken.ETokenType.FunctionAsin, 1),
            new CFunctionDescription("acos", CSimpexToken.ETokenType.FunctionAcos, 1),
            new CFunctionDescription("atan", CSimpexToken.ETokenType.FunctionAtan, 1),
            new CFunctionDescription("tan", CSimpexToken.ETokenType.FunctionTan, 1),
            new CFunctionDescription("ceiling", CSimpexToken.ETokenType.FunctionCeil, 1),
            new CFunctionDescription("floor", CSimpexToken.ETokenType.FunctionFloor, 1),
            new CFunctionDescription("log", CSimpexToken.ETokenType.FunctionLog, 1),
            new CFunctionDescription("log10", CSimpexToken.ETokenType.FunctionLog10, 1),
            new CFunctionDescription("sinc", CSimpexToken.ETokenType.FunctionSinc, 6),
            new CFunctionDescription("Gaussian", CSimpexToken.ETokenType.FunctionGaussian, 6),
            new CFunctionDescription("sign", CSimpexToken.ETokenType.FunctionSign, 1),
            new CFunctionDescription("triangle", CSimpexToken.ETokenType.FunctionTriangle, 2),
            new CFunctionDescription("square", CSimpexToken.ETokenType.FunctionSquare, 2),
            new CFunctionDescription("ramp", CSimpexToken.ETokenType.FunctionRamp, 3),
            new CFunctionDescription("PWM", CSimpexToken.ETokenType.FunctionPWM, 3),
            new CFunctionDescription("random", CSimpexToken.ETokenType.FunctionRandom, 1),
            new CFunctionDescription("MaskOn", CSimpexToken.ETokenType.FunctionMaskOn, 3),
            new CFunctionDescription("MaskOff", CSimpexToken.ETokenType.FunctionMaskOff, 3),
            new CFunctionDescription("MaskInRange", CSimpexToken.ETokenType.FunctionMaskInRange, 4),
            new CFunctionDescription("MaskOutRange", CSimpexToken.ETokenType.FunctionMaskOutRange, 4),
            new CFunctionDescription("CutOff", CSimpexToken.ETokenType.FunctionCutOff, 2),
            new CFunctionDescription("CutOn", CSimpexToken.ETokenType.FunctionCutOn, 2),
            new CFunctionDescription("AM", CSimpexToken.ETokenType.FunctionAM, 5),
            new CFunctionDescription("max", CSimpexToken.ETokenType.FunctionMax, 2),
            new CFunctionDescription("min", CSimpexToken.ETokenType.FunctionMin, 2),
            new CFunctionDescription("truncate", CSimpexToken.ETokenType.FunctionTruncate, 1),
            new CFunctionDescription("exp", CSimpexToken.ETokenType.FunctionExp, 1),
            new CFunctionDescription("exponential", CSimpexToken.ETokenType.FunctionExponential, 6),
            new CFunctionDescription("swept", CSimpexToken.ETokenType.FunctionSwept, 6),
            new CFunctionDescription("sawtooth", CSimpexToken.ETokenType.FunctionSawTooth, 2),
            new CFunctionDescription("stairstep", CSimpexToken.ETokenType.FunctionStairStep, 7),
            new CFunctionDescription("ramp2", CSimpexToken.ETokenType.FunctionN6705Ramp, 6),
            new CFunctionDescription("trapezoid", CSimpexToken.ETokenType.FunctionTrapezoid, 8),
            new CFunctionDescription("pulse", CSimpexToken.ETokenType.FunctionPulse, 6),
        };
        /// <summary>
        /// Converts FUNCTIONS into name/id pairs in table order, duplicates included, on first
        /// read. The result is cached in m_FunctionsArray and the same segment is returned on later
        /// reads, so callers share its underlying array.
        /// </summary>
        public static System.ArraySegment<KeyValuePair<string, int>> Functions
        {
            get
            {
                // A default ArraySegment has a null Array, which marks the cache as not yet built.
                if (m_FunctionsArray.Array == null)
                {
                    List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
                    foreach (CFunctionDescription functionDescription in FUNCTIONS)
                    {
                        list.Add(new KeyValuePair<string, int>(functionDescription.Name, (int)functionDescription.Id));
                    }
                    // The segment covers the whole array built from the list, so its offset is 0
                    // and its count equals the table length.
                    m_FunctionsArray = new ArraySegment<KeyValuePair<string, int>>(list.ToArray());
                }
                return m_FunctionsArray;
            }
        }
        /// <summary>
        /// Holds the default segment until Functions first runs.
        /// </summary>
        private static ArraySegment<KeyValuePair<string, int>> m_FunctionsArray;
        /// <summary>
        /// Returns the declared parameter count for a function id, or -1 when the id is absent from
        /// FUNCTIONS. For example, the ramp2 id gives 6 and the pi id gives 0. The id-to-count map
        /// is built on the first call.
        /// </summary>
        public static int GetParametrsCount(int nFunctionId)
        {
            int paramsCount = -1;
            if (m_FunctionsMap == null)
            {
                m_FunctionsMap = new Dictionary<int, int>();
                foreach (CFunctionDescription functionDescription in FUNCTIONS)
                {
                    // For ids listed more than once, such as the shared pi id, the first entry
                    // wins. The ContainsKey check also keeps Dictionary.Add from throwing on the
                    // repeat.
                    if (!m_FunctionsMap.ContainsKey((int)functionDescription.Id))
                    {
                        m_FunctionsMap.Add((int)functionDescription.Id, functionDescription.ParametersCount);
                    }
                }
            }

            // An unknown id leaves paramsCount at -1, which ToString treats like a zero-parameter
            // function.
            if (m_FunctionsMap.ContainsKey(nFunctionId))
            {
                paramsCount = m_FunctionsMap[nFunctionId];
            }
            return paramsCount;
        }
        /// <summary>
        /// Null until GetParametrsCount first runs; the null check there is what triggers building
        /// it.
        /// </summary>
        private static Dictionary<int, int> m_FunctionsMap = null;
        /// <summary>
        /// Rebuilds the call's text: the node's name, then, for ids with at least one declared
        /// parameter, each argument's own text in chain order separated by commas. Example: a power
        /// node whose links print as 2 and x gives power(2,x). Zero-parameter and unknown ids print
        /// the bare name even if links are attached.
        /// </summary>
        public override string ToString(CExecutor Executor)
        {
            string sRes = Name;
            // Uses the declared count only as a switch. The number of arguments printed comes from
            // the chain, so a short or long chain prints as many links as it holds.
            if (GetParametrsCount(m_nFunctionId) > 0)
            {
                sRes += "(";
                // Starting at this and stepping to Left before printing skips the node's own name
                // and makes the first argument the first one printed.
                CExpressionNode pNext = this;
                while (pNext.Left != null)
                {
                    pNext = pNext.Left;
                    sRes += pNext.ToString(Executor);
                    // A comma is written only when another link follows, so no trailing comma
                    // appears before the closing parenthesis.
                    if (pNext.Left != null)
                    {
                        sRes += ",";
                    }
                }
                sRes += ")";
            }
            return sRes;
        }
        /// <summary>
        /// Appends Node after the last argument already in the chain, so parameters must be added
        /// in call order for Calculate to bind them to the right positions. With an empty chain,
        /// Node becomes this node's Left. Each call walks the whole chain first.
        /// </summary>
        public void AddParameter(CExpressionNode Node)
        {
           // The walk starts at this so that the first added parameter attaches directly to the
           // function node.
           CExpressionNode pNext = this;
            while (pNext.Left != null)
            {
                pNext = pNext.Left;
            }
            // AddLeft is called on the tail link, not on this node, so the arguments already added
            // keep their positions.
            pNext.AddLeft(Node);
        }
    }
}
