/*
 * Set ExpressionName before Parse: its ToString() names the variable and the executor's container.
 * Parse then parses a fresh TGSimpexExpression from the same parser.
 */
namespace DalnoRel.Service.Parser.TriggerParser
{
    public class TGSimpexList : TGParseObject
    {
        private TGSimpexVariable m_Variable = null;

        private TGSimpexExpression m_Expession = null;

        public ExpressionEnum ExpressionName
        {
            get;
            set;
        }

        public TGSimpexExpression Expession
        {
            get
            {
                return m_Expession;
            }
        }

        public TGSimpexList()
        {

        }
        public override void Parse(TGExecutor Executor, TGExpressionParser Parser, ref TGToken Token)
        {
            m_Variable = new TGSimpexVariable(ExpressionName.ToString());
            TGExpressionContainer exp = new TGExpressionContainer(m_Variable.Name);
            // The container is registered before parsing, even if the expression parse stops
            // early.
            Executor.AddExpresion(exp);

            m_Expession = new TGSimpexExpression();
            m_Expession.Parse(Executor, Parser, ref Token);
        }
    }
}
