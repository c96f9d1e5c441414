/*
 * Wraps one TraceFormulaEnum value that starts as SumVoltageV1V2 when built without an argument
 * and can be replaced through the second constructor or the property.
 */
using static DalnoRel.Service.Parser.ParserCore.TraceEnum;

namespace DalnoRel.Service.Parser
{
    public class FormulaTrace
    {
        public FormulaTrace()
        {
                        
        }

        public FormulaTrace(TraceFormulaEnum traceFormulaEnum)
        {
            mTraceFormulaEnum = traceFormulaEnum;
        }

        private TraceFormulaEnum mTraceFormulaEnum = TraceFormulaEnum.SumVoltageV1V2;
        public TraceFormulaEnum TraceFormulaEnum
        {
            get { return mTraceFormulaEnum; }
            set { mTraceFormulaEnum = value; }
        }
    }
}
