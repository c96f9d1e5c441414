namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// Identifies one captured trace by instrument, mode and trace.
    /// </summary>
    public class TraceKey
    {
        public TraceKey(TraceEnum.eInstrumentId instrumentId, GlobalEnum.Mode mode, TraceEnum.eTraceId traceId)
        {
            InstrumentId = instrumentId;
            Mode = mode;
            TraceId = traceId;
        }

        public TraceEnum.eInstrumentId InstrumentId { get; }

        public GlobalEnum.Mode Mode { get; }

        public TraceEnum.eTraceId TraceId { get; }
    }
}
