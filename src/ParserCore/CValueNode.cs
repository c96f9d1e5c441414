/*
 * A leaf holding a constant. It calculates to that number and adds nothing to the statistics;
 * ReplaceData and the Value setter overwrite the number in place.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    public class CValueNode : CExpressionNode
    {
        private double m_dValue;

        public CValueNode(double Value) 
        {
            m_dValue = Value;
        }

        /// <summary>
        /// Without an argument, the value starts at 0, the default for a double field.
        /// </summary>
        public CValueNode()
        {
        }

        public override double Calculate(CExecutor Executor)
        {
            return (m_dValue);
        }

        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
        }

        /// <summary>
        /// The value is written with the invariant culture, so the decimal point is always a dot
        /// whatever the current culture.
        /// </summary>
        public override string ToString(CExecutor Executor)
        {
            // Invariant culture, as the tokenizer reads numbers, so the text parses back.
            return (m_dValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public override void ReplaceData(double data)
        {
            m_dValue = data;
        }

        public double Value
        {
            get
            {
                return (m_dValue);
            }
            set
            {
                m_dValue = value;
            }
        }

    }
}
