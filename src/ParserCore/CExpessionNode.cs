/*
 * Stands for a named expression inside another one. Calculate, Statistic and ToString each look
 * the name up through the executor at the moment of the call and forward to the container it
 * returns, so the reference follows whatever the executor holds under that name. An unknown name
 * gives 0, adds no statistics and produces an error text.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// This class is used when an expression is used in an other expression
    /// </summary>
    public class CExpessionNode : CNamedNode
    {
        public CExpessionNode(string sName) : base(sName)
        {
        }

        /// <summary>
        /// An unresolved name returns 0 without a message, so the enclosing calculation goes on as
        /// if this term were zero.
        /// </summary>
        public override double Calculate(CExecutor Executor)
        {
            CExpressionContainer Expression = Executor.GetExpression(Name);
            if (Expression != null)
            {
                return (Expression.Calculate(Executor));
            }
            return (0);
        }

        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            CExpressionContainer Expression = Executor.GetExpression(Name);
            if (Expression != null)
            {
                Expression.Statistic(Executor, ref formulaStatistic);
            }
        }

        public override string ToString(CExecutor Executor)
        {
            CExpressionContainer Expression = Executor.GetExpression(Name);
            string sValue = "";

            if (Expression != null)
            {
                sValue = Expression.ToString(Executor);
            }
            else
            {
                sValue = "Exression " + Name + " not found";
            }

            return (sValue);
        }

        /// <summary>
        /// A no-op, so a ReplaceData pass over a tree stops here and does not reach into the
        /// referenced expression's nodes.
        /// </summary>
        public override void ReplaceData(double data)
        {
            // Do nothing
        }
    }
}
