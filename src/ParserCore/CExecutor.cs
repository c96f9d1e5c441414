/*
 * Keeps a parsed script's simple variables, range variables, array variables and expressions in
 * name-keyed dictionaries, and keeps the step names in m_Sequence in the order they were
 * registered. The Execute overloads that take a list of Points walk that sequence and evaluate the
 * expressions whose names are also simple (or array) variables. The step named by SetVariableName
 * stores the x value, and later steps pair their results with that x to form points. The other
 * Execute overloads evaluate only the expression named "y". Trace data comes from SetDataPoints,
 * CurrentSelectArrayString picks which trace DataPoints returns, and array nodes read ArrayIndex
 * while they are evaluated.
 */
using System.Collections.Generic;
using System.Windows;

namespace DalnoRel.Service.Parser.ParserCore
{
    public class CExecutor
    {
        /// <summary>
        /// Prefix of the generated names returned by GetTempExpressionName.
        /// </summary>
        private const char INTERNAL_EXRESSION_INDICATION = '$';
        /// <summary>
        /// Starts at 0 and is incremented before use, so the first generated name is "$1". Clear
        /// does not reset it.
        /// </summary>
        private int m_InternalExpressionId;
        private Dictionary<string, CSimpexVariable> m_Variables = new Dictionary<string, CSimpexVariable>();
        private Dictionary<string, CExpressionContainer> m_Expession = new Dictionary<string, CExpressionContainer>();
        /// <summary>
        /// Step names in registration order. The variable Add methods append a name that is new to
        /// their own dictionary. AddExpresion appends only when no simple or array variable has
        /// that name yet, so a variable registered before its defining expression gets a single
        /// step.
        /// </summary>
        private List<string> m_Sequence = new List<string>();
        private Dictionary<string, CRangeVariable> m_Range = new Dictionary<string, CRangeVariable>();
        private Dictionary<string, CArrayVariable> m_Array = new Dictionary<string, CArrayVariable>();
        private List<Point> mDataPoints = new List<Point>();
        /// <summary>
        /// One copied point list per trace id, rebuilt by SetDataPoints and read by DataPoints.
        /// </summary>
        private Dictionary<TraceEnum.eTraceId, List<Point>> traceDatas = new Dictionary<TraceEnum.eTraceId, List<Point>>();
        private string mCurrentSelectArrayString;
        private CExpressionContainer m_LastExpression;
        /// <summary>
        /// Name of the step whose result becomes the x coordinate in the point-producing Execute
        /// overloads.
        /// </summary>
        private string mVariableName;
        /// <summary>
        /// Carries the last x value from one step to the next and from one call to the next, so a y
        /// step that runs before any x step in a call pairs with the previous x (0 at start).
        /// </summary>
        private double mX;
        private CExpressionContainer mExpression;
        private double mResult;
        /// <summary>
        /// Read by CArrayVariableNode.Calculate as the index into its trace, so it must stay within
        /// 0..Count-1 of that trace while expressions are evaluated.
        /// </summary>
        private int mArrayIndex;

        #region Public Methods

        public CExecutor()
        {
        }

        public string GetTempExpressionName()
        {
            // Each call gives a new name: "$1", then "$2", and so on.
            m_InternalExpressionId++;
            // The leading "" makes this string concatenation. Without it, char plus int would be
            // numeric addition and would not give "$1".
            return "" + INTERNAL_EXRESSION_INDICATION + m_InternalExpressionId;
        }

        public void SetVariableName(string variableName)
        {
            mVariableName = variableName;
        }

        public string CurrentSelectArrayString
        {
            get { return mCurrentSelectArrayString; }
            set { mCurrentSelectArrayString = value; }
        }

        /// <summary>
        /// Copies every input list into new lists, so later changes to the caller's lists do not
        /// reach the stored data. All four arguments must be non-null, because foreach over null
        /// throws.
        /// </summary>
        public void SetDataPoints(List<Point> data1Points, List<Point> data2Points, List<Point> data3Points, List<Point> data4Points)
        {
            // mDataPoints is refilled from data1Points only.
            mDataPoints.Clear();
            foreach (Point p in data1Points)
            {
                mDataPoints.Add(p);
            }

            // Steps the enum value from V1 to V4. Any value between them that no case matches
            // would store an empty list.
            for (TraceEnum.eTraceId id = TraceEnum.eTraceId.V1; id <= TraceEnum.eTraceId.V4; id++)
            {
                List<Point> data = new List<Point>();

                switch (id)
                {
                    case TraceEnum.eTraceId.V1:
                        foreach (Point p in data1Points)
                        {
                            data.Add(p);
                        }
                        break;

                    case TraceEnum.eTraceId.V2:
                        foreach (Point p in data2Points)
                        {
                            data.Add(p);
                        }
                        break;

                    case TraceEnum.eTraceId.V3:
                        foreach (Point p in data3Points)
                        {
                            data.Add(p);
                        }
                        break;

                    case TraceEnum.eTraceId.V4:
                        foreach (Point p in data4Points)
                        {
                            data.Add(p);
                        }
                        break;
                }

                // The indexer replaces the list from an earlier call. Dictionary.Add would throw
                // on the repeated key.
                traceDatas[id] = data;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy. A null or unrecognised selection string
        /// falls to the default branch, V1. The result is null if SetDataPoints has never been
        /// called.
        /// </summary>
        public List<Point> DataPoints
        {
            get
            {
                List<Point> points = null;

                switch (mCurrentSelectArrayString)
                {
                    case "A_V1@":
                    default:
                        if (traceDatas.ContainsKey(TraceEnum.eTraceId.V1))
                        {
                            points = traceDatas[TraceEnum.eTraceId.V1];
                        }
                        break;

                    case "A_V2@":
                        if (traceDatas.ContainsKey(TraceEnum.eTraceId.V2))
                        {
                            points = traceDatas[TraceEnum.eTraceId.V2];
                        }
                        break;

                    case "A_V3@":
                        if (traceDatas.ContainsKey(TraceEnum.eTraceId.V3))
                        {
                            points = traceDatas[TraceEnum.eTraceId.V3];
                        }
                        break;

                    case "A_V4@":
                        if (traceDatas.ContainsKey(TraceEnum.eTraceId.V4))
                        {
                            points= traceDatas[TraceEnum.eTraceId.V4];
                        }
                        break;
                }

                return points;
            }
        }

        public int ArrayIndex
        {
            get { return mArrayIndex; }
            set { mArrayIndex = value; }
        }

        /// <summary>
        /// A name already present is ignored, with no new step. The result is always true.
        /// </summary>
        public bool AddVariable(CSimpexVariable Variable)
        {
            if (!IsVariablePresent(Variable.Name))
            {
                m_Variables.Add(Variable.Name, Variable);

                AddStep(Variable.Name);
            }

            return (true);
        }

        /// <summary>
        /// RemoveStep drops only the first occurrence of the name from the sequence. The result is
        /// always true.
        /// </summary>
        public bool RemoveVariable(CSimpexVariable Variable)
        {
            if (IsVariablePresent(Variable.Name))
            {
                m_Variables.Remove(Variable.Name);

                RemoveStep(Variable.Name);
            }

            return (true);
        }
        
        public bool AddRangeVariable(CRangeVariable Variable)
        {
            if (!IsRangeVariablePresent(Variable.Name))
            {
                m_Range.Add(Variable.Name, Variable);

                AddStep(Variable.Name);
            }

            return (true);
        }

        public bool RemoveRangeVariable(CRangeVariable Variable)
        {
            if (IsRangeVariablePresent(Variable.Name))
            {
                m_Range.Remove(Variable.Name);

                RemoveStep(Variable.Name);
            }

            return (true);
        }

        public bool AddArrayVariable(CArrayVariable Variable)
        {
            if (!IsArrayVariablePresent(Variable.Name))
            {
                m_Array.Add(Variable.Name, Variable);

                AddStep(Variable.Name);
            }

            return (true);
        }

        public bool RemoveArrayVariable(CRangeVariable Variable)
        {
            if (IsArrayVariablePresent(Variable.Name))
            {
                m_Array.Remove(Variable.Name);

                RemoveStep(Variable.Name);
            }

            return (true);
        }

        public bool IsVariablePresent(string sName)
        {
            return (m_Variables.ContainsKey(sName));
        }

        public bool IsRangeVariablePresent(string sName)
        {
            return (m_Range.ContainsKey(sName));
        }

        public bool IsArrayVariablePresent(string sName)
        {
            return (m_Array.ContainsKey(sName));
        }

        /// <summary>
        /// Returns null for an unknown name. A null name makes Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public CSimpexVariable GetVariable(string sName)
        {
            CSimpexVariable Variable = null;

            if (IsVariablePresent(sName))

                Variable = m_Variables[sName];

            return (Variable);
        }

        public CRangeVariable GetRangeVariable(string sName)
        {
            CRangeVariable variable = null;

            if (IsRangeVariablePresent(sName))
                variable = m_Range[sName];

            return (variable);
        }

        public CArrayVariable GetArrayVariable(string sName)
        {
            CArrayVariable variable = null;

            if (IsArrayVariablePresent(sName))
                variable = m_Array[sName];

            return (variable);
        }

        /// <summary>
        /// Resets the sequence, expressions, variables, ranges, arrays and last-expression
        /// reference, so that the same script can be parsed again.
        /// </summary>
        public void Clear()
        {
            // Trace data, the selected array string, ArrayIndex, mX and the temp-name counter are
            // left as they are, so generated names keep counting up across parses.
            m_LastExpression = null;

            m_Sequence.Clear();

            m_Expession.Clear();

            m_Variables.Clear();

            m_Range.Clear();

            m_Array.Clear();
        }

        /// <summary>
        /// The first expression registered under a name wins. A duplicate returns false and leaves
        /// LastExpression unchanged.
        /// </summary>
        public bool AddExpresion(CExpressionContainer Expression)
        {
            bool bRet = false;

            if (!IsExpressionPresent(Expression.Name))
            {
                m_Expession.Add(Expression.Name, Expression);

                m_LastExpression = Expression;

                bRet = true;

                // A simple or array variable already has its step from its own Add call. Adding
                // the name again here would make Execute evaluate it twice.
                if ((!IsVariablePresent(Expression.Name)) && (!IsArrayVariablePresent(Expression.Name)))
                {
                    AddStep(Expression.Name);
                }

            }

            return (bRet);
        }

        public bool IsExpressionPresent(string sName)
        {
            return (m_Expession.ContainsKey(sName));
        }

        public CExpressionContainer GetExpression(string sName)
        {
            CExpressionContainer Expression = null;

            if (IsExpressionPresent(sName))

                Expression = m_Expession[sName];

            return (Expression);
        }

        /// <summary>
        /// Leaves the ref argument unchanged and returns false when the name is unknown.
        /// </summary>
        public bool GetExpression(string Name, ref CExpressionContainer Expression)
        {
            bool bRet = false;

            if (IsExpressionPresent(Name))
            {
                bRet = true;

                Expression = m_Expession[Name];
            }

            return (bRet);
        }

        /// <summary>
        /// Does nothing in this class; a derived class can override it to receive text.
        /// </summary>
        public virtual void WriteText(string sText)
        {

        }

        /// <summary>
        /// Skips steps that have no expression, such as range names, and steps that are not simple
        /// variables. Of the rest, it evaluates only the mVariableName step and the "y" step.
        /// Example: sequence [x, y], x evaluates to 3 and y to 9, giving the point (3, 9). If
        /// mVariableName is "y", the step only sets x and adds no point.
        /// </summary>
        public void Execute(ref List<Point> points)
        {
            foreach (string sStep in m_Sequence)
            {
                if ((mExpression = GetExpression(sStep)) == null)
                    continue;

                if (GetVariable(sStep) != null)
                {
                    if (sStep.Equals(mVariableName) || sStep.Equals("y"))
                    {
                        mResult = mExpression.Calculate(this);

                        if (sStep.Equals(mVariableName))
                        {
                            mX = mResult;
                        }
                        else
                        {
                            // Drops NaN and ±Infinity results, so only finite y values become
                            // points. For example, a y of -Infinity adds nothing.
                            if (!(double.IsNaN(mResult) || double.IsNegativeInfinity(mResult) || double.IsPositiveInfinity(mResult)))
                                points.Add(new Point(mX, mResult));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands formulaStatistic to the first "y" step that is also a simple variable, then stops.
        /// If there is no such step, formulaStatistic is left unchanged.
        /// </summary>
        public void Statistics(ref FormulaStatistic formulaStatistic)
        {
            foreach (string sStep in m_Sequence)
            {
                if ((mExpression = GetExpression(sStep)) == null)
                    continue;

                if (GetVariable(sStep) != null)
                {
                    if (sStep.Equals("y"))
                    {
                        mExpression.Statistic(this, ref formulaStatistic);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the sequence and mVariableName. It adds the "y" result without filtering, so NaN
        /// can be added. Nothing is added when no "y" expression exists.
        /// </summary>
        public void Execute(ref List<double> points)
        {
            if ((mExpression = GetExpression("y")) != null)
            {
                mResult = mExpression.Calculate(this);

                points.Add(mResult);
            }
        }

        public void Execute(ref List<ulong> points)
        {
            if ((mExpression = GetExpression("y")) != null)
            {
                mResult = mExpression.Calculate(this);

                // The cast truncates toward zero, so 7.9 becomes 7. Results outside the ulong
                // range, including negatives and NaN, convert to an unspecified value in an
                // unchecked context.
                points.Add((ulong)mResult);
            }
        }

        /// <summary>
        /// Returns NaN when no "y" expression exists, which cannot be told apart from a "y" that
        /// evaluates to NaN.
        /// </summary>
        public double Execute()
        {
            if ((mExpression = GetExpression("y")) != null)
            {
                mResult = mExpression.Calculate(this);

                return mResult;
            }

            return double.NaN;
        }

        /// <summary>
        /// Passes the value to the named expression's ReplaceData. An unknown name does nothing.
        /// </summary>
        public void ChangeValue(string variableName, double value)
        {
            if ((mExpression = GetExpression(variableName)) != null)
            {
                mExpression.ReplaceData(value);
            }
        }

        /// <summary>
        /// Unlike the first overload, this evaluates every step that is a simple variable, and each
        /// non-x finite result becomes a point. The x value is shifted by offset: with offset 10, x
        /// = 3 and y = 9 give (13, 9).
        /// </summary>
        public void Execute(double offset, ref List<Point> points)
        {
            foreach (string sStep in m_Sequence)
            {
                if ((mExpression = GetExpression(sStep)) == null)
                    continue;

                if (GetVariable(sStep) != null)
                {
                    mResult = mExpression.Calculate(this);

                    if (sStep.Equals(mVariableName))
                    {
                        mX = mResult + offset;
                    }
                    else
                    {
                        if (!(double.IsNaN(mResult) || double.IsNegativeInfinity(mResult) || double.IsPositiveInfinity(mResult)))
                            points.Add(new Point(mX, mResult));
                    }
                }
            }
        }

        /// <summary>
        /// Like the offset overload without the shift, but array variable steps are also evaluated
        /// and can add points.
        /// </summary>
        public void ExecuteTrace(ref List<Point> points)
        {
            foreach (string sStep in m_Sequence)
            {
                if ((mExpression = GetExpression(sStep)) == null)
                    continue;

                if (GetVariable(sStep) != null || GetArrayVariable(sStep) != null)
                {
                    mResult = mExpression.Calculate(this);

                    if (sStep.Equals(mVariableName))
                    {
                        mX = mResult;
                    }
                    else
                    {
                        if (!(double.IsNaN(mResult) || double.IsNegativeInfinity(mResult) || double.IsPositiveInfinity(mResult)))
                            points.Add(new Point(mX, mResult));
                    }
                }
            }
        }
        #endregion

        #region Protected

        /// <summary>
        /// No duplicate check is made here; callers decide whether the name is new.
        /// </summary>
        protected void AddStep(string sStep)
        {
            m_Sequence.Add(sStep);
        }

        protected void RemoveStep(string sStep)
        {
            m_Sequence.Remove(sStep);
        }

        /// <summary>
        /// The most recently accepted expression, or null after Clear or before any expression is
        /// added.
        /// </summary>
        public CExpressionContainer LastExpression
        {
            get { return (m_LastExpression); }
        }

        #endregion

    }
}
