/*
 * Applies one operator to its children. Calculate evaluates the left child, then the right, then
 * switches on the kind. ToString writes the operator between the child texts. Comparisons and Not
 * return 1 for true and 0 for false. The sign kinds and Not read only the left child, and a
 * missing child counts as 0 in calculations and as empty text.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// This class is used when an operation is parsed
    /// </summary>
    public class COperationNode : CExpressionNode
    {
        /// <summary>
        /// Members have no explicit values, so the trailing numbers are their default positions;
        /// inserting a member shifts every value after it.
        /// </summary>
        public enum EOPERATION
        {
            None,//0
            Plus,//1
            SignPlus,//2
            SignMinus,//3
            Minus,//4
            Multiplay,//5
            Divide,//6
            Power,//7
            Modulo,//8
            NotOperator,//9
            IsEqual,//10
            IsNotEqual,//11
            IsLess, //12
            IsBigger, //13
            IsLessOrEqual, //14
            IsBiggerOrEqual//15
        }

        private EOPERATION m_Operation;

        public COperationNode(EOPERATION eOperation) 
        {
            m_Operation = eOperation;
        }

        /// <summary>
        /// Both children are calculated before the switch, whatever the kind, so anything a right
        /// child writes through the executor happens even for unary kinds.
        /// </summary>
        public override double Calculate(CExecutor Executor)
        {
            double LeftValue = 0;
            double RightValue = 0;
            double ret = 0;

            if (Left != null)
            {
                LeftValue = Left.Calculate(Executor);
            }
            if (Right != null)
            {
                RightValue = Right.Calculate(Executor);
            }

            // None and any kind without a case leave ret at 0.
            switch (m_Operation)
            {
                case EOPERATION.Divide:
                    // A zero divisor writes a message through the executor and returns 0 instead
                    // of infinity or NaN. Example: 5/0 gives 0.
                    if (Utilities.IsDoubleNotEqual(RightValue, 0) == true)
                    {
                        ret = LeftValue / RightValue;
                    }
                    else
                    {
                        Executor.WriteText("Divide by null is not allowed\r\n");
                    }
                    break;
                case EOPERATION.IsBigger:
                    if (LeftValue > RightValue)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.IsBiggerOrEqual:
                    if (LeftValue >= RightValue)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.IsEqual:
                    // Equality uses a fixed absolute tolerance: values less than 0.0000001 apart
                    // count as equal, so 0.1+0.2==0.3 gives 1. IsNotEqual uses the Utilities
                    // comparison instead.
                    if (Math.Abs(LeftValue - RightValue) < 0.0000001)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.IsLess:
                    if (LeftValue < RightValue)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.IsLessOrEqual:
                    if (LeftValue <= RightValue)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.IsNotEqual:
                    if (Utilities.IsDoubleNotEqual(LeftValue, RightValue) == true)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case EOPERATION.Minus:
                    ret = LeftValue - RightValue;
                    break;
                case EOPERATION.Multiplay:
                    ret = LeftValue * RightValue;
                    break;
                case EOPERATION.Power:
                    // Math.Pow follows IEEE rules, so a negative base with a fractional exponent,
                    // such as (-8)^0.5, gives NaN.
                    ret = Math.Pow(LeftValue, RightValue);
                    break;
                case EOPERATION.Modulo:
                    // The C# remainder keeps the sign of the left value, so -7 % 3 gives -1. A
                    // right value of 0 gives NaN, with no message.
                    ret = LeftValue % RightValue;
                    break;
                case EOPERATION.NotOperator:
                    // Logical not: any nonzero left value gives 0, and zero gives 1.
                    if (Utilities.IsDoubleNotEqual(LeftValue, 0))
                    {
                        ret = 0;
                    }
                    else
                    {
                        ret = 1;
                    }
                    break;
                case EOPERATION.Plus:
                    ret = LeftValue + RightValue;
                    break;
                case EOPERATION.SignMinus:
                    ret = -LeftValue;
                    break;
                case EOPERATION.SignPlus:
                    ret = LeftValue;
                    break;
            }
            return (ret);
        }

        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            if (Left != null)
            {
                Left.Statistic(Executor, ref formulaStatistic);
            }
            if (Right != null)
            {
                Right.Statistic(Executor, ref formulaStatistic);
            }
        }

        /// <summary>
        /// Only children that are expression references are put in brackets. Operator children are
        /// written without brackets, so a Multiplay node over a Plus node for 1+2 and a value 3
        /// writes "1+2*3".
        /// </summary>
        public override string ToString(CExecutor Executor)
        {
            string sLeft = "";
            string sRight = "";
            string sRet = "";

            if (Left != null)
            {
                // GetType is an exact match, so a type derived from CExpessionNode would not get
                // brackets.
                if (Left.GetType() == typeof(CExpessionNode))
                {
                    sLeft = "(" + Left.ToString(Executor) + ")";
                }
                else
                {
                    sLeft = Left.ToString(Executor);
                }
            }
            if (Right != null)
            {
                if (Right.GetType() == typeof(CExpessionNode))
                {
                    sRight = "(" + Right.ToString(Executor) + ")";
                }
                else
                {
                    sRight = Right.ToString(Executor);
                }
            }

            switch (m_Operation)
            {
                case EOPERATION.Divide:
                    sRet = sLeft + "/" + sRight;
                    break;
                case EOPERATION.IsBigger:
                    sRet = sLeft + ">" + sRight;
                    break;
                case EOPERATION.IsBiggerOrEqual:
                    sRet = sLeft + ">=" + sRight;
                    break;
                case EOPERATION.IsEqual:
                    sRet = sLeft + "==" + sRight;
                    break;
                case EOPERATION.IsLess:
                    sRet = sLeft + "<" + sRight;
                    break;
                case EOPERATION.IsLessOrEqual:
                    sRet = sLeft + "<=" + sRight;
                    break;
                case EOPERATION.IsNotEqual:
                    sRet = sLeft + "!=" + sRight;
                    break;
                case EOPERATION.Minus:
                    sRet = sLeft + "-" + sRight;
                    break;
                case EOPERATION.Multiplay:
                    sRet = sLeft + "*" + sRight;
                    break;
                case EOPERATION.Power:
                    sRet = sLeft + "^" + sRight;
                    break;
                case EOPERATION.Modulo:
                    sRet = sLeft + "%" + sRight;
                    break;
                case EOPERATION.NotOperator:
                    // Unary kinds write the operator in front of the left text only. Example:
                    // SignMinus over 4 writes "-4".
                    sRet = "!" + sLeft;
                    break;
                case EOPERATION.Plus:
                    sRet = sLeft + "+" + sRight;
                    break;
                case EOPERATION.SignMinus:
                    sRet = "-" + sLeft;
                    break;
                case EOPERATION.SignPlus:
                    sRet = "+" + sLeft;
                    break;
            }

            return (sRet);
        }

        /// <summary>
        /// Holds no data of its own, and the call is not passed on to the children.
        /// </summary>
        public override void ReplaceData(double data)
        {
            // Do nothing
        }
    }
}
