using System.Reflection;
using DalnoRel.Service.Parser.ParserBasic;

namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// Trace, instrument and channel identifiers; the category enum eCategoryId comes from
    /// WaveformCommon.
    /// </summary>
    public class TraceEnum : WaveformCommon
    {
        private static readonly TraceEnum instance = new TraceEnum();

        /// <summary>
        /// V1 to V4 must stay consecutive: CExecutor counts from V1 to V4.
        /// </summary>
        public enum eTraceId
        {
            V1,
            V2,
            V3,
            V4
        }

        public enum eInstrumentId
        {
            A
        }

        /// <summary>
        /// The abbreviation of each channel makes the trace names V1 to V4 of the formula language.
        /// </summary>
        public enum eChannelId
        {
            [DisplayName("Channel 1", "1")]
            Channel1,
            [DisplayName("Channel 2", "2")]
            Channel2,
            [DisplayName("Channel 3", "3")]
            Channel3,
            [DisplayName("Channel 4", "4")]
            Channel4
        }

        public enum TraceFormulaEnum
        {
            None,
            SumVoltageV1V2
        }

        /// <summary>
        /// A custom trace formula and the unit of its result.
        /// </summary>
        public class FormulaTraceItems
        {
            public string Formula { get; set; }

            public eCategoryId Unit { get; set; }
        }

        public static TraceEnum Instance
        {
            get { return instance; }
        }

        public string GetChannelAbbreviationString(eChannelId channelId)
        {
            FieldInfo field = typeof(eChannelId).GetField(channelId.ToString());
            DisplayNameAttribute attribute = field.GetCustomAttribute<DisplayNameAttribute>();

            return attribute.Abbreviation;
        }
    }
}
