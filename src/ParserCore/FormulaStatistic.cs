/*
 * A set of usage counters, one for each built-in function kind in CSimpexToken except Pi: 39 in
 * all. One instance is passed by ref down through the Statistic methods of the expression nodes.
 * Every counter starts at 0 and has a plain get/set property, so a caller counts by reading a
 * value and writing it back; this class neither resets nor totals them.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// The counts depend on the current data. A conditional contributes only the branch its
    /// condition picks when Statistic runs, and a reference to an unknown named expression
    /// contributes nothing, so one formula can give different counts for different inputs.
    /// </summary>
    public class FormulaStatistic
    {
        /// <summary>
        /// All counters are ulong and start at 0. An increment past ulong.MaxValue wraps to 0
        /// unless it runs in a checked context.
        /// </summary>
        private ulong _SqrtCount = 0;
        private ulong _PowerCount = 0;
        private ulong _SinCount = 0;
        private ulong _CosCount = 0;
        private ulong _AbsCount = 0;
        private ulong _AsinCount = 0;
        private ulong _AcosCount = 0;
        private ulong _AtanCount = 0;
        private ulong _TanCount = 0;
        private ulong _CeilCount = 0;
        private ulong _FloorCount = 0;
        private ulong _LogCount = 0;
        private ulong _Log10Count = 0;
        private ulong _SincCount = 0;
        private ulong _GaussianCount = 0;
        private ulong _SignCount = 0;
        private ulong _TriangleCount = 0;
        private ulong _SquareCount = 0;
        private ulong _PWMCount = 0;
        private ulong _RandomCount = 0;
        private ulong _MaskOnCount = 0;
        private ulong _MaskOffCount = 0;
        private ulong _MaskOutRangeCount = 0;
        private ulong _MaskInRangeCount = 0;
        private ulong _RampCount = 0;
        private ulong _CutOffCount = 0;
        private ulong _CutOnCount = 0;
        private ulong _AMCount = 0;
        private ulong _MaxCount = 0;
        private ulong _MinCount = 0;
        private ulong _TruncateCount = 0;
        private ulong _ExpCount = 0;
        private ulong _ExponentialCount = 0;
        private ulong _SweptCount = 0;
        private ulong _SawToothCount = 0;
        private ulong _StairStepCount = 0;
        private ulong _N6705RampCount = 0;
        private ulong _TrapezoidCount = 0;
        private ulong _PulseCount = 0;

        /// <summary>
        /// Setters store any value unchecked, so the same property both reads a count and takes the
        /// incremented or reset one back.
        /// </summary>
        public ulong SqrtCount
        {
            get
            {
                return _SqrtCount;
            }
            set
            {
                _SqrtCount = value;
            }
        }
        /// <summary>
        /// The name matches the FunctionPower token. COperationNode.Statistic only hands the object
        /// to its children, so a "^" operator adds nothing here.
        /// </summary>
        public ulong PowerCount
        {
            get
            {
                return _PowerCount;
            }
            set
            {
                _PowerCount = value;
            }
        }
        /// <summary>
        /// The counters that follow keep the order of the function kinds in CSimpexToken, Sin
        /// through Pulse.
        /// </summary>
        public ulong SinCount
        {
            get
            {
                return _SinCount;
            }
            set
            {
                _SinCount = value;
            }
        }
        public ulong CosCount
        {
            get
            {
                return _CosCount;
            }
            set
            {
                _CosCount = value;
            }
        }
        public ulong AbsCount
        {
            get
            {
                return _AbsCount;
            }
            set
            {
                _AbsCount = value;
            }
        }
        public ulong AsinCount
        {
            get
            {
                return _AsinCount;
            }
            set
            {
                _AsinCount = value;
            }
        }
        public ulong AcosCount
        {
            get
            {
                return _AcosCount;
            }
            set
            {
                _AcosCount = value;
            }
        }
        public ulong AtanCount
        {
            get
            {
                return _AtanCount;
            }
            set
            {
                _AtanCount = value;
            }
        }
        public ulong TanCount
        {
            get
            {
                return _TanCount;
            }
            set
            {
                _TanCount = value;
            }
        }
        public ulong CeilCount
        {
            get
            {
                return _CeilCount;
            }
            set
            {
                _CeilCount = value;
            }
        }
        public ulong FloorCount
        {
            get
            {
                return _FloorCount;
            }
            set
            {
                _FloorCount = value;
            }
        }
        public ulong LogCount
        {
            get
            {
                return _LogCount;
            }
            set
            {
                _LogCount = value;
            }
        }
        public ulong Log10Count
        {
            get
            {
                return _Log10Count;
            }
            set
            {
                _Log10Count = value;
            }
        }
        public ulong SincCount
        {
            get
            {
                return _SincCount;
            }
            set
            {
                _SincCount = value;
            }
        }
        public ulong GaussianCount
        {
            get
            {
                return _GaussianCount;
            }
            set
            {
                _GaussianCount = value;
            }
        }
        /// <summary>
        /// A plain get/set over its field like the others. Nothing here ties a counter to its token
        /// kind; the mapping lives wherever the counts are raised.
        /// </summary>
        public ulong SignCount
        {
            get
            {
                return _SignCount;
            }
            set
            {
                _SignCount = value;
            }
        }
        public ulong TriangleCount
        {
            get
            {
                return _TriangleCount;
            }
            set
            {
                _TriangleCount = value;
            }
        }
        public ulong SquareCount
        {
            get
            {
                return _SquareCount;
            }
            set
            {
                _SquareCount = value;
            }
        } 
        public ulong PWMCount
        {
            get
            {
                return _PWMCount;
            }
            set
            {
                _PWMCount = value;
            }
        }
        public ulong RandomCount
        {
            get
            {
                return _RandomCount;
            }
            set
            {
                _RandomCount = value;
            }
        }
        public ulong MaskOnCount
        {
            get
            {
                return _MaskOnCount;
            }
            set
            {
                _MaskOnCount = value;
            }
        }
        public ulong MaskOffCount
        {
            get
            {
                return _MaskOffCount;
            }
            set
            {
                _MaskOffCount = value;
            }
        }
        public ulong MaskOutRangeCount
        {
            get
            {
                return _MaskOutRangeCount;
            }
            set
            {
                _MaskOutRangeCount = value;
            }
        }
        public ulong MaskInRangeCount
        {
            get
            {
                return _MaskInRangeCount;
            }
            set
            {
                _MaskInRangeCount = value;
            }
        }
        public ulong RampCount
        {
            get
            {
                return _RampCount;
            }
            set
            {
                _RampCount = value;
            }
        }
        public ulong CutOffCount
        {
            get
            {
                return _CutOffCount;
            }
            set
            {
                _CutOffCount = value;
            }
        }
        public ulong CutOnCount
        {
            get
            {
                return _CutOnCount;
            }
            set
            {
                _CutOnCount = value;
            }
        }
        public ulong AMCount
        {
            get
            {
                return _AMCount;
            }
            set
            {
                _AMCount = value;
            }
        }
        public ulong MaxCount
        {
            get
            {
                return _MaxCount;
            }
            set
            {
                _MaxCount = value;
            }
        }
        public ulong MinCount
        {
            get
            {
                return _MinCount;
            }
            set
            {
                _MinCount = value;
            }
        }
        public ulong TruncateCount
        {
            get
            {
                return _TruncateCount;
            }
            set
            {
                _TruncateCount = value;
            }
        }
        public ulong ExpCount
        {
            get
            {
                return _ExpCount;
            }
            set
            {
                _ExpCount = value;
            }
        }
        public ulong ExponentialCount
        {
            get
            {
                return _ExponentialCount;
            }
            set
            {
                _ExponentialCount = value;
            }
        }
        public ulong SweptCount
        {
            get
            {
                return _SweptCount;
            }
            set
            {
                _SweptCount = value;
            }
        }
        public ulong SawToothCount
        {
            get
            {
                return _SawToothCount;
            }
            set
            {
                _SawToothCount = value;
            }
        }
        public ulong StairStepCount
        {
            get
            {
                return _StairStepCount;
            }
            set
            {
                _StairStepCount = value;
            }
        }
        /// <summary>
        /// The name is used as it stands and matches FunctionN6705Ramp.
        /// </summary>
        public ulong N6705RampCount
        {
            get
            {
                return _N6705RampCount;
            }
            set
            {
                _N6705RampCount = value;
            }
        }
        public ulong TrapezoidCount
        {
            get
            {
                return _TrapezoidCount;
            }
            set
            {
                _TrapezoidCount = value;
            }
        }
        /// <summary>
        /// The last counter, matching FunctionPulse, the final function kind before
        /// EndOfTokenTypeValue.
        /// </summary>
        public ulong PulseCount
        {
            get
            {
                return _PulseCount;
            }
            set
            {
                _PulseCount = value;
            }
        }

    }
}
