/*
 * Extends the base token with the token types of this expression language: a few base kinds, then
 * operator and punctuation kinds, then one kind per built-in function. The new enum hides the base
 * enum of the same name. The expression parser's operator table casts these values to int.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    public class CSimpexToken : CToken
    {
        public CSimpexToken() : base()
        {
        }

        /// <summary>
        /// Values from StartOfTokeTypeValue up to EndOfTokenTypeValue, not included, cover the
        /// symbols and functions.
        /// </summary>
        public new enum ETokenType
        {
            Empty = 0,
            FloatValue = 12,
            EndOfFile = 10,
            EndOfLine = 9,

            /// <summary>
            /// Equals gets the same value 15, so the start marker and Equals compare equal.
            /// </summary>
            StartOfTokeTypeValue = 15,
            // Special characters
            Equals = 15,
            QuestionMark = 16,
            Colon = 17,
            Comma = 18,
            Plus = 19,
            Minus = 20,
            Multiplay = 21,
            Divide = 22,
            Power = 23,
            Modulo = 24,
            OpenBracket = 25,
            CloseBracket = 26,
            NotOperator = 27,
            IsLessAs = 28,
            IsBiggerAs = 29,
            IsLessOrEqualAs = 30,
            IsBiggerOrEqualAs = 31,
            IsEqual = 32,
            IsNotEqual = 33,
            FunctionPi = 34,
            FunctionSqrt = 35,
            FunctionPower = 36,
            FunctionSin = 37,
            FunctionCos = 38,
            FunctionAbs = 39,
            FunctionAsin = 40,
            FunctionAcos = 41,
            FunctionAtan = 42,
            FunctionTan = 43,
            FunctionCeil = 44,
            FunctionFloor = 45,
            FunctionLog = 46,
            FunctionLog10 = 47,
            FunctionSinc = 48,
            FunctionGaussian = 49,
            FunctionSign = 50,
            FunctionTriangle = 51,
            FunctionSquare = 52,
            FunctionPWM = 53,
            FunctionRandom = 54,
            FunctionMaskOn = 55,
            FunctionMaskOff = 56,
            FunctionMaskOutRange= 57,
            FunctionMaskInRange = 58,
            FunctionRamp = 59,
            FunctionCutOff = 60,
            FunctionCutOn = 61,
            FunctionAM = 62,
            FunctionMax = 63,
            FunctionMin = 64,
            FunctionTruncate = 65,
            FunctionExp = 66,
            FunctionExponential = 67,
            FunctionSwept = 68,
            FunctionSawTooth = 69,
            FunctionStairStep = 70,
            FunctionN6705Ramp = 71,
            FunctionTrapezoid = 72,
            FunctionPulse = 73,

            /// <summary>
            /// EndOfTokenTypeValue takes the next value, 74, one past FunctionPulse.
            /// </summary>
            EndOfTokenTypeValue,
        };

    }
}
