/*
 * Evaluates a conditional. The left child is the condition, and the true and false branches are
 * named expressions looked up through the executor only when they are needed. Calculate and
 * Statistic touch just the branch the condition picks. A missing condition or a missing branch
 * yields 0. ToString rebuilds the form condition?true:false.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// This class is used when an if statement is parsed
    /// </summary>
    public class COperationIfNode : CExpressionNode
    {
        private string m_sTrueExression = "";
        private string m_sFalseExression = "";

        public COperationIfNode(string sTrueExression, string sFalseExression)
        {
            m_sTrueExression = sTrueExression;
            m_sFalseExression = sFalseExression;
        }

        /// <summary>
        /// Any condition that Utilities treats as not equal to 0 picks the true branch. Example: a
        /// condition of 0.5 calculates the true expression, and a condition of 0 calculates the
        /// false one.
        /// </summary>
        public override double Calculate(CExecutor Executor)
        {
            double LeftValue = 0;
            double pRet = 0;

            if(Left != null)
            {
                LeftValue = Left.Calculate(Executor);

                if (Utilities.IsDoubleNotEqual(LeftValue, 0) == true)
                {
                    CExpressionContainer TrueExpr = Executor.GetExpression(m_sTrueExression);
                    if (TrueExpr != null)
                    {
                        pRet = TrueExpr.Calculate(Executor);
                    }
                }
                else
                {
                    CExpressionContainer FalseExpr = Executor.GetExpression(m_sFalseExression);
                    if (FalseExpr != null)
                    {
                        pRet = FalseExpr.Calculate(Executor);
                    }
                }
            }
            return (pRet);
        }

        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            if(Left != null)
            {
                // The condition is calculated here so that only the branch that would run is
                // counted. The condition's own Statistic is not called, so functions used inside
                // the condition add nothing to the counts.
                double LeftValue = Left.Calculate(Executor);
                if (Utilities.IsDoubleNotEqual(LeftValue, 0) == true)
                {
                    CExpressionContainer TrueExpr = Executor.GetExpression(m_sTrueExression);
                    if (TrueExpr != null)
                    {
                        TrueExpr.Statistic(Executor, ref formulaStatistic);
                    }
                }
                else
                {
                    CExpressionContainer FalseExpr = Executor.GetExpression(m_sFalseExression);
                    if (FalseExpr != null)
                    {
                        FalseExpr.Statistic(Executor, ref formulaStatistic);
                    }
                }
            }

        }

        public override string ToString(CExecutor Executor)
        {
            string pRet = "";

            if (Left != null)
            {
                pRet = Left.ToString(Executor);
            }
            // The '?' is always written, but the ':' only when the true branch is found. With no
            // true branch, condition c and false text f give "c?f".
            pRet += "?";

            CExpressionContainer trueExpr = Executor.GetExpression(m_sTrueExression);
            if (trueExpr != null)
            {
                pRet += trueExpr.ToString(Executor) + ":";
            }

            CExpressionContainer falseExpr = Executor.GetExpression(m_sFalseExression);
            if (falseExpr != null)
            {
                pRet += falseExpr.ToString(Executor);
            }
            return pRet;
        }

        public override void ReplaceData(double data)
        {
            // Do nothing
        }
    }
}
