/*
 * Turns a waveform formula into a small script for the expression parser, runs that script over a
 * sampled x range, and collects the resulting points, statistics or grammar errors. Most generate
 * methods first reset the sweep variable to "x" and have a Make...InputData method write the
 * script lines into the shared mInput list. They then hand that list to a Run... method, which
 * parses it with a fresh CExpressionParser and CSimpexExecutor and, for point output, evaluates
 * the expression once per sample. Most run methods copy parser errors into the shared Instance's
 * error list, and GetErrorString and GetErrorPosition map these back onto the user's text. The
 * object also keeps the formula chosen for each mode and trace, keyed by ModeTraceKey, and builds
 * the sum formulas offered in the formula menu from channel combinations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using DalnoRel.Service.Parser.Combinatorics;
using DalnoRel.Service.Parser.ParserBasic;
using DalnoRel.Service.Parser.ParserCore;

namespace DalnoRel.Service.Parser
{
    /// <summary>
    /// Holds shared state that every call reads or overwrites: the script list, the variable name,
    /// the error list and the two formula dictionaries. Calls on one object are therefore not
    /// independent of each other. For example, GetErrorPosition reads whatever the last failing run
    /// left in GrammerErrors.
    /// </summary>
    public class ParserManager
    {
        /// <summary>
        /// Per-trace description that pairs a TraceKey and index with the name of the variable the
        /// trace is bound to in a formula. It also carries optional point data. GetErrorString
        /// reads Variable from the first entry of mTraceInput.
        /// </summary>
        public class TraceInput
        {
            private TraceKey mKey;

            private int mIndex;
            private bool mIsSelectedInstrument = true;

            private string mVariable;

            /// <summary>
            /// Left null by the constructor; DataPoints, UlongDataPoints and ReducedPoints only
            /// hold data once a caller assigns them.
            /// </summary>
            private List<Point> mDataPoints;
            private List<PointDoubleULong> mUlongDataPoints;

            public TraceKey Key
            {
                get
                {
                    return mKey;
                }
                set
                {
                    mKey = value;
                }
            }

            public int Index
            {
                get
                {
                    return mIndex;
                }
                set
                {
                    mIndex = value;
                }
            }

            public bool IsSelectedInstrument
            {
                get
                {
                    return mIsSelectedInstrument;
                }
                set
                {
                    mIsSelectedInstrument = value;
                }
            }

            public string Variable
            {
                get
                {
                    return mVariable;
                }
                set
                {
                    mVariable = value;
                }
            }

            public List<Point> DataPoints
            {
                get
                {
                    return mDataPoints;
                }
                set
                {
                    mDataPoints = value;
                }
            }

            public List<PointDoubleULong> UlongDataPoints
            {
                get
                {
                    return mUlongDataPoints;
                }
                set
                {
                    mUlongDataPoints = value;
                }
            }

            public ReducedPoints ReducedPoints
            { get; set; }

            /// <summary>
            /// Sets only the key, index, variable name and selection flag. The point lists stay
            /// null, so readers must check them before use.
            /// </summary>
            public TraceInput(TraceKey key, int index, bool isSelectedInstrument, string variable)
            {
                this.mKey = key;
                this.mIndex = index;
                this.mVariable = variable;
                this.mIsSelectedInstrument = isSelectedInstrument;
            }
        }

        /// <summary>
        /// Reference wrapper around a single bool. Holders of the same instance therefore see each
        /// other's changes to Selection.
        /// </summary>
        public class BoolSelection
        {
            private bool mSelection;

            public bool Selection
            {
                get
                {
                    return mSelection;
                }
                set
                {
                    mSelection = value;
                }
            }

            public BoolSelection(bool selection)
            {
                mSelection = selection;
            }
        }

        /// <summary>
        /// Marks an enum field with the popup menu text and the TraceFormulaEnum value it maps to.
        /// AllowMultiple is false, so each field carries at most one such attribute.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
        public sealed class TraceFormulaDisplayNameAttribute : Attribute
        {
            public string mPopupMenu { get; private set; }

            public TraceEnum.TraceFormulaEnum mTraceFormulaEnum { get; private set; }

            public TraceFormulaDisplayNameAttribute(string popupMenu, TraceEnum.TraceFormulaEnum traceFormulaEnum)
            {
                mPopupMenu = popupMenu;
                mTraceFormulaEnum = traceFormulaEnum;
            }
        }

        /// <summary>
        /// Dictionary key made of a mode and a trace id. The class itself does not override Equals
        /// or GetHashCode, so two separately built keys only match inside a dictionary that uses
        /// ModeTraceKey.EqualityComparer.
        /// </summary>
        public class ModeTraceKey
        {
            /// <summary>
            /// Gives ModeTraceKey value equality on (mode, trace id). Both dictionaries below are
            /// built with it, and so GetFormulaTrace and SetFormulaTrace can look up entries with
            /// newly created keys.
            /// </summary>
            public class EqualityComparer : IEqualityComparer<ModeTraceKey>
            {
                /// <summary>
                /// The explicit interface members pass the call on to the public overloads below.
                /// Overload resolution picks those over object.Equals and object.GetHashCode
                /// because their parameter types match exactly.
                /// </summary>
                bool IEqualityComparer<ModeTraceKey>.Equals(ModeTraceKey x, ModeTraceKey y)
                {
                    return Equals(x, y);
                }

                int IEqualityComparer<ModeTraceKey>.GetHashCode(ModeTraceKey obj)
                {
                    return GetHashCode(obj);
                }

                public bool Equals(ModeTraceKey x, ModeTraceKey y)
                {
                    // Two keys are equal only when both the mode and the trace id match. The same
                    // trace id in two modes gives two separate entries.
                    return x.mMode == y.mMode && x.mTraceID == y.mTraceID;
                }

                public int GetHashCode(ModeTraceKey obj)
                {
                    // Combines both parts with XOR, so keys that are equal under Equals above
                    // always produce equal hashes, as Dictionary requires.
                    return obj.mMode.GetHashCode() ^ obj.mTraceID.GetHashCode();
                }
            }

            private GlobalEnum.Mode mMode;

            private TraceEnum.eTraceId mTraceID;

            public GlobalEnum.Mode Mode
            {
                get
                {
                    return mMode;
                }
            }

            public TraceEnum.eTraceId TraceID
            {
                get
                {
                    return mTraceID;
                }
            }

            public ModeTraceKey(GlobalEnum.Mode mode, TraceEnum.eTraceId traceID)
            {
                mMode = mode;
                mTraceID = traceID;
            }
        }

        /// <summary>
        /// volatile makes the write of the new object visible to other threads before they can read
        /// the field as non-null in the unlocked first check of Instance.
        /// </summary>
        private static volatile ParserManager instance;
        /// <summary>
        /// Lock object for creating the singleton; it is only taken while instance is still null.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Each run method that produces points or statistics checks that this is non-null before
        /// it samples anything. With it null, they return false even when the formula parsed.
        /// </summary>
        private BasicWaveForm m_Waveform;
        /// <summary>
        /// Script lines built by MakeInputData, MakeInputData4Formula or MakeTraceInputData and
        /// consumed by the next Run call. When a Make method returns early without clearing, this
        /// still holds the previous call's script.
        /// </summary>
        private List<string> mInput = new List<string>();
        /// <summary>
        /// Passed to every CExpressionParser created here, so all parser runs share this one list.
        /// </summary>
        private List<string> mOutput = new List<string>();
        /// <summary>
        /// Sweep variable name, reset to "x" before each script is built.
        /// </summary>
        private string mVariableName;
        /// <summary>
        /// Created on first use by GenerateTracePoints. Element 0 is the sweep variable and the
        /// rest are extra variables declared in the script.
        /// </summary>
        private List<string> mVariableListName;

        /// <summary>
        /// Formula chosen per (mode, trace) pair. Its comparer is what makes lookups with new
        /// ModeTraceKey objects work.
        /// </summary>
        private Dictionary<ModeTraceKey, TraceEnum.TraceFormulaEnum> mNewSelection = new Dictionary<ModeTraceKey, TraceEnum.TraceFormulaEnum>(new ModeTraceKey.EqualityComparer());
        /// <summary>
        /// Custom formula text and unit per (mode, trace) pair, with the same comparer as
        /// mNewSelection.
        /// </summary>
        private Dictionary<ModeTraceKey, TraceEnum.FormulaTraceItems> mNewCustomFormulaItem = new Dictionary<ModeTraceKey, TraceEnum.FormulaTraceItems>(new ModeTraceKey.EqualityComparer());

        /// <summary>
        /// Errors from the last parser run that reported any. CopyError replaces the whole list,
        /// and a run without errors leaves it as it was.
        /// </summary>
        private List<CBaseParser.CErrorItem> mGrammerErrors = new List<CBaseParser.CErrorItem>();

        /// <summary>
        /// Read by GetErrorString only to pick the variable name used in error messages.
        /// </summary>
        private List<TraceInput> mTraceInput = new List<TraceInput>();
        private List<BoolSelection> mTwoBoolSelections = new List<BoolSelection>();

        /// <summary>
        /// Lazily created shared object, built by double-checked locking so that concurrent first
        /// callers get the same object. The run methods copy parser errors into this object, not
        /// into this.
        /// </summary>
        public static ParserManager Instance
        {
            get
            {
                // The unlocked check skips the lock once the object exists. The second check
                // inside the lock stops a thread that waited from creating a second object.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ParserManager();
                        }
                    }
                }

                return instance;
            }
        }

        public ParserManager()
        {
        }

        /// <summary>
        /// A dictionary assigned here must be built with ModeTraceKey.EqualityComparer. Otherwise
        /// GetFormulaTrace and SetFormulaTrace, which build new keys, would never find existing
        /// entries.
        /// </summary>
        public Dictionary<ModeTraceKey, TraceEnum.TraceFormulaEnum> FormulaSelection
        {
            get
            {
                return mNewSelection;
            }
            set
            {
                mNewSelection = value;
            }
        }

        public Dictionary<ModeTraceKey, TraceEnum.FormulaTraceItems> NewCustomFormulaItem
        {
            get
            {
                return mNewCustomFormulaItem;
            }
            set
            {
                mNewCustomFormulaItem = value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so a later CopyError changes what a caller holding it
        /// sees.
        /// </summary>
        public List<CBaseParser.CErrorItem> GrammerErrors
        {
            get
            {
                return mGrammerErrors;
            }
        }

        /// <summary>
        /// Formats the error at index using the variable name of the first trace input, or "x" when
        /// there are none.
        /// </summary>
        public string GetErrorString(int index)
        {
            // Returns null when there are no errors or when index lies past the end of the list.
            if (mGrammerErrors.Count == 0 || index >= mGrammerErrors.Count)
                return null;

            CBaseParser.CErrorItem item = mGrammerErrors[index];

            if (mTraceInput.Count == 0)
            {
                return item.GetErrorString("x");
            }
            else
            {
                return item.GetErrorString(mTraceInput[0].Variable);
            }
        }

        /// <summary>
        /// Converts the parser's position of the first error into a position in the text the user
        /// typed, by subtracting what MakeInputData put in front of it: nothing if the formula
        /// already has "=" after its first character, "y" if it starts with "=", "y=" otherwise.
        /// </summary>
        public int GetErrorPosition(string formula)
        {
            int position = 0;

            if (mGrammerErrors.Count == 0)
                return position;

            CBaseParser.CErrorItem item = mGrammerErrors[0];

            // Example: for the formula "sin(q)" the script line was "y=sin(q)", so a parser
            // position of 6 maps back to 4. For "=sin(q)" it was "y=sin(q)", which gives 5. For
            // "y=sin(q)" no prefix was added and the position stays 6.
            if (formula.IndexOf("=") > 0)
            {
                position = item.GetErrorPosition();
            }
            else if (formula.IndexOf("=") == 0)
            {
                position = item.GetErrorPosition() - 1;
            }
            else
            {
                position = item.GetErrorPosition() - 2;
            }

            return position;
        }

        public BasicWaveForm Waveform
        {
            get
            {
                return m_Waveform;
            }
            set
            {
                m_Waveform = value;
            }
        }

        /// <summary>
        /// Repeat count from which preview output is thinned: only the first and last
        /// ShowRepeatCountWidth repeats or cycles are generated.
        /// </summary>
        public const double StartShowRepeatCount = 100.0;
        /// <summary>
        /// Number of leading and trailing repeats or cycles kept when thinning applies.
        /// </summary>
        public const int ShowRepeatCountWidth = 3;
        public const int SizeOfAverage = 5;
        public const string AverageSuffix = "AVG";

        /// <summary>
        /// Screen enables the thinning in RunParser and RunParser4Formula when repeatCount is at
        /// least StartShowRepeatCount; Instrument always samples the whole range.
        /// </summary>
        public enum CallFromEnum
        {
            None,
            Screen,
            Instrument,
        }

        /// <summary>
        /// Replaces the stored errors with the items of grammerErrors. The items themselves are
        /// shared with the caller's list, not cloned.
        /// </summary>
        public void CopyError(List<CBaseParser.CErrorItem> grammerErrors)
        {
            mGrammerErrors.Clear();
            for (int i = 0; i < grammerErrors.Count; i++)
            {
                mGrammerErrors.Add(grammerErrors[i]);
            }
        }

        /// <summary>
        /// Returns TraceFormulaEnum.None when nothing was stored for this exact mode and trace
        /// pair.
        /// </summary>
        public TraceEnum.TraceFormulaEnum GetFormulaTrace(GlobalEnum.Mode mode, TraceEnum.eTraceId traceID)
        {
            ModeTraceKey key = new ModeTraceKey(mode, traceID);

            if (mNewSelection.ContainsKey(key))
            {
                return mNewSelection[key];
            }
            return TraceEnum.TraceFormulaEnum.None;
        }

        public string GetFormulaTraceString(TraceEnum.eTraceId traceID, TraceEnum.TraceFormulaEnum traceFormulaEnum)
        {
            string formulaString = null;

            return formulaString;
        }

        /// <summary>
        /// Takes the custom formula from the first entry for this trace in any mode, or returns
        /// null when the trace has none.
        /// </summary>
        public string GetCustomFormulaTraceString(TraceEnum.eTraceId traceID)
        {
            TraceEnum.FormulaTraceItems items = GetCustomFormulaTraceItems(traceID);

            return items == null ? null : items.Formula;
        }

        /// <summary>
        /// Returns eCategoryId.UnKnown when no custom formula exists for the trace in any mode.
        /// </summary>
        public TraceEnum.eCategoryId GetCustomFormulaTraceUnit(TraceEnum.eTraceId traceID)
        {
            TraceEnum.FormulaTraceItems items = GetCustomFormulaTraceItems(traceID);

            return items == null ? TraceEnum.eCategoryId.UnKnown : items.Unit;
        }

        /// <summary>
        /// Returns the custom formula stored for the trace in any mode, or null when there is none.
        /// </summary>
        private TraceEnum.FormulaTraceItems GetCustomFormulaTraceItems(TraceEnum.eTraceId traceID)
        {
            // When the trace has entries in several modes, the one returned is whichever the
            // dictionary enumerates first. That order is not defined by Dictionary.
            foreach (KeyValuePair<ModeTraceKey, TraceEnum.FormulaTraceItems> item in mNewCustomFormulaItem)
            {
                if (item.Key.TraceID == traceID)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public bool? GetCustomFormulaTraceIsAutoUnit(TraceEnum.eTraceId traceID)
        {
            return false;
        }

        /// <summary>
        /// The indexer adds the pair or overwrites an existing one, so this returns true for every
        /// call.
        /// </summary>
        public bool SetFormulaTrace(GlobalEnum.Mode mode, TraceEnum.eTraceId traceID, TraceEnum.TraceFormulaEnum traceFormulaEnum)
        {
            bool isSuccess = false;

            mNewSelection[new ModeTraceKey(mode, traceID)] = traceFormulaEnum;
            isSuccess = true;

            return isSuccess;
        }

        /// <summary>
        /// Stores a new FormulaTraceItems for the pair and replaces any earlier formula and unit.
        /// </summary>
        public bool SetCustomFormulaTrace(GlobalEnum.Mode mode, TraceEnum.eTraceId traceID, string customFormula, TraceEnum.eCategoryId unit)
        {
            bool isSuccess = false;

            mNewCustomFormulaItem[new ModeTraceKey(mode, traceID)] = new TraceEnum.FormulaTraceItems { Formula = customFormula, Unit = unit };
            isSuccess = true;

            return isSuccess;
        }

        /// <summary>
        /// Builds and runs the script only to count the samples. Instrument mode with zero
        /// frequency and repeat count gives the full, unthinned range. A script that could not be
        /// built returns 0.
        /// </summary>
        public int GetPoints(string formula, TimeInformation wavePreview)
        {
            List<Point> wavePoints = new List<Point>();

            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);
            RunParser(CallFromEnum.Instrument, 0.0, 0.0, 0, this.mInput, mVariableName, ref wavePoints);

            return wavePoints.Count;
        }

        /// <summary>
        /// Writes the Y value of sample i into list[listOffset + i]. The caller must size list to
        /// hold listOffset plus the sample count, or the index will run out of range.
        /// </summary>
        public bool GeneratePoints(string formula, TimeInformation wavePreview, int listOffset, ref double[] list)
        {
            bool isSuccess = false;
            List<Point> wavePoints = new List<Point>();

            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);
            isSuccess = RunParser(CallFromEnum.Instrument, 0.0, 0.0, 0.0, this.mInput, mVariableName, ref wavePoints);
            // The Y values are copied whatever RunParser returned, so points may be written even
            // when parser errors made the result false.
            for (int i = 0; i < wavePoints.Count; i++)
            {
                list[listOffset + i] = wavePoints[i].Y;
            }
            return isSuccess;
        }

        /// <summary>
        /// Screen call with repeat count 0, which is below StartShowRepeatCount, so the whole range
        /// is sampled. Errors remain readable through GrammerErrors.
        /// </summary>
        public bool GeneratePoints(string formula, TimeInformation wavePreview, ref List<Point> points)
        {
            bool isSuccess = false;

            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);
            isSuccess = RunParser(CallFromEnum.Screen, 0.0, 0.0, 0.0, this.mInput, mVariableName, ref points);
            if (!isSuccess)
            {
                for (int i = 0; i < Instance.GrammerErrors.Count; i++)
                {
                    string orgStr = Instance.GetErrorString(i)
                                + " in \""
                                + formula
                                + "\" at the position "
                                + Instance.GetErrorPosition(formula);
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Screen preview with repeat information: when repeatCount is at least
        /// StartShowRepeatCount, RunParser keeps only the samples within the first and last three
        /// cycles of 1/frequency.
        /// </summary>
        public bool GeneratePoints(double frequency, double oneComponentDuration, double repeatCount, string formula, TimeInformation wavePreview, ref List<Point> points)
        {
            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);

            return RunParser(CallFromEnum.Screen, frequency, oneComponentDuration, repeatCount, this.mInput, mVariableName, ref points);
        }

        /// <summary>
        /// Builds a script whose x runs from 0 to EndTime - StartTime and passes StartTime to the
        /// executor separately on each sample.
        /// </summary>
        public bool GeneratePoints4Formula(double frequency, double oneComponentDuration, double repeatCount, string formula, TimeInformation wavePreview, ref List<Point> points)
        {
            mVariableName = "x";
            MakeInputData4Formula(formula, wavePreview, ref mInput, ref mVariableName);

            return RunParser4Formula(CallFromEnum.Screen, frequency, oneComponentDuration, repeatCount, this.mInput, mVariableName, wavePreview.StartTime, ref points);
        }

        /// <summary>
        /// Uses the RunParser overload that passes offset to every Execute call. That overload does
        /// not update GrammerErrors.
        /// </summary>
        public bool GeneratePoints(string formula, TimeInformation wavePreview, double offset, ref List<Point> points)
        {
            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);

            return RunParser(this.mInput, mVariableName, offset, ref points);
        }

        /// <summary>
        /// Copies sourcePoints into points and then repeats it repeatCount times. Each copy is
        /// moved by one component's duration, which is the span of the source plus one sample gap.
        /// With a single source point or a repeat count of 1, points stays an unrepeated copy. The
        /// method returns true when points were written, and false for an empty source.
        /// </summary>
        public bool GeneratePoints4Imported(int repeatCount, List<Point> sourcePoints, ref List<Point> points)
        {
            bool isSuccess = false;
            double oneComponentDuation = 0.0;
            double mergeEndOffset = 0.0;
            double xGap = 0.0;

            if (sourcePoints.Count == 0)
            {
                return isSuccess;
            }

            // points is cleared and refilled only for a non-empty source; an empty source returns
            // false and leaves points untouched.
            points.Clear();
            for (int i = 0; i < sourcePoints.Count; i++)
            {
                points.Add(sourcePoints[i]);
            }
            isSuccess = true;

            if (repeatCount > 1 && sourcePoints.Count >= 2)
            {
                // The sample gap is taken from the first two points only. Example: X values 0,
                // 0.1, ..., 0.9 give a gap of 0.1 and a duration of 0.9 + 0.1 = 1.0.
                xGap = sourcePoints[1].X - sourcePoints[0].X;
                oneComponentDuation = (sourcePoints[sourcePoints.Count - 1].X - sourcePoints[0].X) + xGap;
                // With 100 or more repeats, only the first 3 copies and copies 97 to 99 are
                // generated, joined by two flat points at the level of the first sample. The
                // preview then shows a gap for the omitted middle repeats. For example, with
                // first X 0, duration 1 and gap 0.1, the join runs from x 3.0 to 96.9.
                if (repeatCount >= StartShowRepeatCount)
                {
                    for (int i = 1; i < ParserManager.ShowRepeatCountWidth; i++)
                    {
                        mergeEndOffset = oneComponentDuation * i;
                        for (int j = 0; j < sourcePoints.Count; j++)
                        {
                            points.Add(new Point(sourcePoints[j].X + mergeEndOffset, sourcePoints[j].Y));
                        }
                    }
                    int ShowRepeatCountWidthStart = (int)ParserManager.StartShowRepeatCount - ParserManager.ShowRepeatCountWidth;
                    points.Add(new Point(points[points.Count - 1].X + xGap, sourcePoints[0].Y));
                    points.Add(new Point(sourcePoints[0].X + (oneComponentDuation * ShowRepeatCountWidthStart) - xGap, sourcePoints[0].Y));

                    for (int i = ShowRepeatCountWidthStart; i < ParserManager.StartShowRepeatCount; i++)
                    {
                        mergeEndOffset = oneComponentDuation * i;
                        for (int j = 0; j < sourcePoints.Count; j++)
                        {
                            points.Add(new Point(sourcePoints[j].X + mergeEndOffset, sourcePoints[j].Y));
                        }
                    }
                }
                else
                {
                    // Below the threshold every repeat is written. Example: repeatCount 3 with
                    // duration 1.0 adds copies shifted by 1.0 and 2.0, so 3 copies in all,
                    // including the original.
                    for (int i = 1; i < repeatCount; i++)
                    {
                        mergeEndOffset = oneComponentDuation * i;
                        for (int j = 0; j < sourcePoints.Count; j++)
                        {
                            points.Add(new Point(sourcePoints[j].X + mergeEndOffset, sourcePoints[j].Y));
                        }
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Evaluates the formula once at the start of its range and fills formulaStatistic through
        /// the executor.
        /// </summary>
        public bool CheckStatistics(string formula, TimeInformation wavePreview, ref FormulaStatistic formulaStatistic)
        {
            mVariableName = "x";
            MakeInputData(formula, wavePreview, ref mInput, ref mVariableName);

            return RunStatistics(this.mInput, mVariableName, ref formulaStatistic);
        }

        /// <summary>
        /// Writes the three-line script "x=1", "x$=start,end,step" and "y=formula" into input. A
        /// formula without "=" gets "y=" in front and one starting with "=" gets "y". It returns
        /// early and leaves input unchanged when formula is null or the start and end times are
        /// equal.
        /// </summary>
        private void MakeInputData(string formula, TimeInformation wavePreview, ref List<string> input, ref string variableName)
        {
            string inputFormula = formula;
            string orgVariableName = variableName;

            if (inputFormula != null && Utilities.IsDoubleNotEqual(wavePreview.StartTime, wavePreview.EndTime))
            {
                // A formula with no "=" but with a "y" in it is rejected by clearing input, so the
                // following Run call returns false.
                if (inputFormula.IndexOf("=") < 0)
                {
                    if (inputFormula.IndexOf("y") >= 0)
                    {
                        input.Clear();
                        return;
                    }
                    inputFormula = "y=" + inputFormula;
                }
                else if (inputFormula.IndexOf("=") == 0)
                {
                    inputFormula = "y" + inputFormula;
                }
                // Any formula whose text still has no "y=" after the prefixing, such as "z=x", is
                // rejected the same way.
                if (inputFormula.IndexOf("y=") < 0)
                {
                    input.Clear();
                    return;
                }

                input.Clear();
                // The "=1" line declares the variable before the range line below refers to it.
                input.Add(orgVariableName + "=1\n");
                // Uses invariant culture so the decimal point is always ".", whatever the system
                // locale. Example: start 0, end 0.001 and sampling 0.00001 give
                // "x$=0.000000,0.001000,0.00001000".
                input.Add(string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}$={1:F6},{2:F6},{3:F8}\n", orgVariableName, wavePreview.StartTime, wavePreview.EndTime, wavePreview.SamplingTime));
                input.Add(inputFormula + "\n");

                variableName = orgVariableName;
            }

            return;
        }

        /// <summary>
        /// Same as MakeInputData except that the range starts at 0 and spans EndTime - StartTime,
        /// and a formula with a "y" but no "=" is still prefixed rather than rejected.
        /// </summary>
        private void MakeInputData4Formula(string formula, TimeInformation wavePreview, ref List<string> input, ref string variableName)
        {
            string inputFormula = formula;
            string orgVariableName = variableName;

            if (inputFormula != null && Utilities.IsDoubleNotEqual(wavePreview.StartTime, wavePreview.EndTime))
            {
                if (inputFormula.IndexOf("=") < 0)
                {
                    inputFormula = "y=" + inputFormula;
                }
                else if (inputFormula.IndexOf("=") == 0)
                {
                    inputFormula = "y" + inputFormula;
                }
                if (inputFormula.IndexOf("y=") < 0)
                {
                    input.Clear();
                    return;
                }

                input.Clear();
                input.Add(orgVariableName + "=1\n");
                // Example: start 0.002 and end 0.005 give "x$=0.000000,0.003000,...". The real
                // start time reaches the executor through RunParser4Formula.
                input.Add(string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}$={1:F6},{2:F6},{3:F8}\n", orgVariableName, 0.0, wavePreview.EndTime - wavePreview.StartTime, wavePreview.SamplingTime));
                input.Add(inputFormula + "\n");

                variableName = orgVariableName;
            }

            return;
        }

        /// <summary>
        /// Parses input with a new parser and executor, reads the range variable named variableName
        /// + "$", then steps the expression through that range and lets the executor append a point
        /// per sample. Returns true only when the expression was found, m_Waveform is set and the
        /// parser reported no errors. A failure during execution is rethrown as an Exception whose
        /// message starts with "Script execution error".
        /// </summary>
        public bool RunParser(CallFromEnum callFrom, double frequency, double oneComponentDuration, double repeatCount, List<string> input, string variableName, ref List<Point> wavePoints)
        {
            bool isSuccess = false;

            // An empty input, as left by a rejected formula, returns false without clearing
            // wavePoints.
            if (wavePoints != null && input.Count != 0)
            {
                wavePoints.Clear();
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableName);
                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableName);
                CRangeVariable range = executor.GetRangeVariable(variableName + "$");
                // Pulling the upper bound in by half a step keeps the end point out of the "<"
                // loop below, even when the accumulated double value lands slightly under it.
                // Example: min 0, max 1 and step 0.25 give max 0.875 and samples 0, 0.25, 0.5 and
                // 0.75.
                range.MaxValue -= (range.Step / 2.0);
                if (executor.GetExpression(variableName, ref expContainer))
                {
                    try
                    {
                        // The range bounds are already held in range before this variable is
                        // removed from the executor.
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));
                        if (wavePoints != null && m_Waveform != null)
                        {
                            // Thinning only applies to screen calls with a repeat count of at
                            // least StartShowRepeatCount. Every other call samples the full range.
                            if (callFrom == CallFromEnum.Screen && repeatCount >= ParserManager.StartShowRepeatCount)
                            {
                                double oneCycleDuration = 1.0 / frequency;
                                for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                                {
                                    // Example: frequency 1000 gives a cycle of 0.001. With min 0
                                    // and oneComponentDuration 0.1, only samples with i <= 0.003
                                    // or i >= 0.097 are evaluated.
                                    if (i <= range.MinValue + (oneCycleDuration * ShowRepeatCountWidth)
                                        || i >= range.MinValue + (oneComponentDuration - (oneCycleDuration * ShowRepeatCountWidth)))
                                    {
                                        expContainer.ChangeValue(i);
                                        executor.Execute(ref wavePoints);
                                    }
                                }
                            }
                            else
                            {
                                for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                                {
                                    expContainer.ChangeValue(i);
                                    executor.Execute(ref wavePoints);
                                }
                            }
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The original exception is kept only as text in the new message, not as
                        // an inner exception.
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
                if (parser.GetError().Count != 0)
                {
                    // Errors are stored on Instance, and they force false even when points were
                    // produced.
                    Instance.CopyError(parser.GetError());
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Same flow as RunParser, including the half-step bound and the screen thinning. Each
        /// Execute call also receives StartTime, since the script's range starts at 0 (see
        /// MakeInputData4Formula).
        /// </summary>
        public bool RunParser4Formula(CallFromEnum callFrom, double frequency, double oneComponentDuration, double repeatCount, List<string> input, string variableName, double StartTime, ref List<Point> wavePoints)
        {
            bool isSuccess = false;

            if (wavePoints != null && input.Count != 0)
            {
                wavePoints.Clear();
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableName);
                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableName);
                CRangeVariable range = executor.GetRangeVariable(variableName + "$");
                range.MaxValue -= (range.Step / 2.0);
                if (executor.GetExpression(variableName, ref expContainer))
                {
                    try
                    {
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));
                        if (wavePoints != null && m_Waveform != null)
                        {
                            if (callFrom == CallFromEnum.Screen && repeatCount >= ParserManager.StartShowRepeatCount)
                            {
                                double oneCycleDuration = 1.0 / frequency;
                                for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                                {
                                    if (i <= range.MinValue + (oneCycleDuration * ShowRepeatCountWidth)
                                        || i >= range.MinValue + (oneComponentDuration - (oneCycleDuration * ShowRepeatCountWidth)))
                                    {
                                        expContainer.ChangeValue(i);
                                        // The thinning test compares i against the zero-based
                                        // script range, so oneComponentDuration is measured from 0
                                        // here.
                                        executor.Execute(StartTime, ref wavePoints);
                                    }
                                }
                            }
                            else
                            {
                                for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                                {
                                    expContainer.ChangeValue(i);
                                    executor.Execute(StartTime, ref wavePoints);
                                }
                            }
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
                if (parser.GetError().Count != 0)
                {
                    Instance.CopyError(parser.GetError());
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Unlike the point runners, this keeps the range's upper bound as parsed, because only the
        /// first sample is evaluated.
        /// </summary>
        public bool RunStatistics(List<string> input, string variableName, ref FormulaStatistic formulaStatistic)
        {
            bool isSuccess = false;

            if (input.Count != 0)
            {
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableName);

                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableName);
                // Only MinValue of this range is used below.
                CRangeVariable range = executor.GetRangeVariable(variableName + "$");

                if (executor.GetExpression(variableName, ref expContainer))
                {
                    try
                    {
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));
                        if (m_Waveform != null)
                        {
                            // The expression is set to the start of the range and evaluated once;
                            // executor.Statistics then fills formulaStatistic.
                            double x = range.MinValue;
                            expContainer.ChangeValue(x);
                            executor.Statistics(ref formulaStatistic);
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
                if (parser.GetError().Count != 0)
                {
                    Instance.CopyError(parser.GetError());
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Point runner that passes offset to every Execute call. It samples the full
        /// half-step-trimmed range, has no thinning and does not copy parser errors into
        /// GrammerErrors.
        /// </summary>
        public bool RunParser(List<string> input, string variableName, double offset, ref List<Point> wavePoints)
        {
            bool isSuccess = false;

            if (wavePoints != null && input.Count != 0)
            {
                wavePoints.Clear();
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableName);

                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableName);
                CRangeVariable range = executor.GetRangeVariable(variableName + "$");
                range.MaxValue -= (range.Step / 2.0);
                if (executor.GetExpression(variableName, ref expContainer))
                {
                    try
                    {
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));
                        if (wavePoints != null && m_Waveform != null)
                        {
                            for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                            {
                                expContainer.ChangeValue(i);
                                executor.Execute(offset, ref wavePoints);
                            }
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Runs a script that may refer to up to four point lists. The executor receives V1Points
        /// to V4Points before parsing, and each sample gets its ordinal through ArrayIndex. It does
        /// not check for empty input and does not copy parser errors.
        /// </summary>
        public bool RunTraceParser1(List<string> input, string variableName, List<string> subVariables, ref List<Point> V1Points, ref List<Point> V2Points, ref List<Point> V3Points, ref List<Point> V4Points, ref List<Point> wavePoints)
        {
            bool isSuccess = false;

            if (wavePoints != null)
            {
                wavePoints.Clear();
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableName);
                // The data lists must be set before WaveformParse, which is where the script is
                // read.
                executor.SetDataPoints(V1Points, V2Points, V3Points, V4Points);

                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableName);
                CRangeVariable range = executor.GetRangeVariable(variableName + "$");
                if (executor.GetExpression(variableName, ref expContainer))
                {
                    try
                    {
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));

                        // Each name in subVariables is removed as an array variable after the
                        // expression has been obtained.
                        foreach (string n in subVariables)
                        {
                            executor.RemoveArrayVariable(new CRangeVariable(n));
                        }
                        if (wavePoints != null && m_Waveform != null)
                        {
                            int index = 0;
                            // This loop uses "<=" on the untrimmed upper bound, so the end point
                            // is included when the accumulated value does not pass it through
                            // rounding.
                            for (double i = range.MinValue; i <= range.MaxValue; i += range.Step)
                            {
                                expContainer.ChangeValue(i);
                                // Counts samples from 0, so sample k runs with ArrayIndex k.
                                executor.ArrayIndex = index++;
                                executor.ExecuteTrace(ref wavePoints);
                            }
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Builds a trace-formula script with variables x and V1 and samples it over wavePreview.
        /// The result comes from RunTraceParser.
        /// </summary>
        public bool GenerateTracePoints(string formula, TimeInformation wavePreview, ref List<Point> points)
        {
            GetTracePoints(formula);

            mVariableName = "x";

            if (mVariableListName == null)
            {
                mVariableListName = new List<string>();
            }

            // Order matters: element 0, "x", is the sweep variable that MakeTraceInputData and
            // RunTraceParser read the range and expression from. "V1" is declared as an extra
            // variable.
            mVariableListName.Clear();
            mVariableListName.Add("x");
            mVariableListName.Add("V1");

            MakeTraceInputData(formula, wavePreview, ref mInput, ref mVariableListName);
            return RunTraceParser(this.mInput, ref mVariableListName, ref points);
        }

        private void GetTracePoints(string formula)
        {
        }

        private List<Point> GetTracePoints(TraceEnum.eInstrumentId instrumentId, TraceEnum.eTraceId traceId)
        {
            List<Point> points = null;
            return points;
        }

        private ReducedPoints GetTraceReducedPoints(TraceKey key)
        {
            ReducedPoints reducedPoints = null;
            return reducedPoints;
        }

        private double GetTracePeriod(TraceKey key)
        {
            double dTracePeriod = 0.0;

            return dTracePeriod;
        }

        private List<Point> GetTracePoints(TraceKey key)
        {
            List<Point> points = null;
            return points;
        }
        private List<PointDoubleULong> GetTraceUlongPoints(TraceKey key)
        {
            List<PointDoubleULong> points = null;
            return points;
        }

        private List<Point> GetTraceMiliHours(TraceKey key)
        {
            List<Point> dataPoints = new List<Point>();
            return dataPoints;
        }

        private ReducedPoints GetTraceReducedPointsMiliHours(TraceKey key)
        {
            ReducedPoints reducedPoints = null;
            return reducedPoints;
        }

        private void SetTracePoints(TraceEnum.eInstrumentId instrumentId, TraceEnum.eTraceId traceId, List<Point> dataPoints)
        {
        }

        private void SetTraceReducedPoints(TraceEnum.eInstrumentId instrumentId, TraceEnum.eTraceId traceId, ReducedPoints reducedPoints)
        {
        }

        private void SetTraceUlongPoints(TraceEnum.eInstrumentId instrumentId, TraceEnum.eTraceId traceId, List<PointDoubleULong> dataPoints)
        {
        }

        /// <summary>
        /// Writes a "name=1" line for every variable, then the range line for the first name only,
        /// then the formula. It leaves input unchanged when formula is null. Unlike MakeInputData,
        /// it does not check for equal start and end times.
        /// </summary>
        private void MakeTraceInputData(string formula, TimeInformation wavePreview, ref List<string> input, ref List<string> variableListName)
        {
            string inputFormula = formula;
            string orgVariableName = variableListName[0];

            if (inputFormula != null)
            {
                // Only a formula with no "=" at all is prefixed. One starting with "=", such as
                // "=V1*2", is written as it is.
                if (inputFormula.IndexOf("=") < 0)
                {
                    inputFormula = "y=" + inputFormula;
                }

                input.Clear();
                // Declares every listed variable, so the formula can use V1 as well as x.
                foreach (string item in variableListName)
                {
                    input.Add(item + "=1\n");
                }
                // Example: variables x and V1 with start 0, end 1 and sampling 0.5 give "x=1",
                // "V1=1", "x$=0.000000,1.000000,0.50000000" and then the formula line.
                input.Add(string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}$={1:F6},{2:F6},{3:F8}\n", orgVariableName, wavePreview.StartTime, wavePreview.EndTime, wavePreview.SamplingTime));
                input.Add(inputFormula + "\n");

                variableListName[0] = orgVariableName;
            }
        }

        /// <summary>
        /// Same flow as RunParser without thinning, sweeping the first listed variable. On each
        /// sample V1 is set to the same value as x before the executor appends a point.
        /// </summary>
        public bool RunTraceParser(List<string> input, ref List<string> variableListName, ref List<Point> wavePoints)
        {
            bool isSuccess = false;

            if (wavePoints != null)
            {
                wavePoints.Clear();
                CSimpexList simpexList = new CSimpexList();
                CExpressionParser parser = new CExpressionParser(input, this.mOutput);
                CToken tokenPointer = new CSimpexToken();
                CExecutor executor = new CSimpexExecutor();

                executor.SetVariableName(variableListName[0]);

                simpexList.WaveformParse(executor, parser, ref tokenPointer);
                CExpressionContainer expContainer = new CExpressionContainer(variableListName[0]);
                CRangeVariable range = executor.GetRangeVariable(variableListName[0] + "$");
                range.MaxValue -= (range.Step / 2.0);
                if (executor.GetExpression(variableListName[0], ref expContainer))
                {
                    try
                    {
                        executor.RemoveRangeVariable(new CRangeVariable("x$"));
                        if (wavePoints != null && m_Waveform != null)
                        {
                            for (double i = range.MinValue; i < range.MaxValue; i += range.Step)
                            {
                                expContainer.ChangeValue(i);
                                // V1 follows x, so a formula written in V1 gives the same curve as
                                // the same formula written in x.
                                executor.ChangeValue("V1", i);
                                executor.Execute(ref wavePoints);
                            }
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Script execution error " + ex.ToString());
                    }
                }
                if (parser.GetError().Count != 0)
                {
                    Instance.CopyError(parser.GetError());
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// ControlName names the eCategoryId of the items; a name that is no member gives VOLTAGE.
        /// </summary>
        public void CreateFormulaMenuItem(string ControlName, ref List<TraceEnum.eChannelId> moduleList, ref List<string> formulaLists)
        {
            // The list is cleared first, so it only ever holds the formulas of this call.
            formulaLists.Clear();

            TraceEnum.eCategoryId categoryId = TraceEnum.eCategoryId.VOLTAGE;
            // The string match against enum member names is case-sensitive.
            if (Enum.IsDefined(typeof(TraceEnum.eCategoryId), ControlName))
            {
                categoryId = (TraceEnum.eCategoryId)Enum.Parse(typeof(TraceEnum.eCategoryId), ControlName);
            }
            GenerateCategoryItems(ref moduleList, categoryId, ref formulaLists);

            return;
        }

        /// <summary>
        /// Builds one name per module from a category prefix and the channel abbreviation. It then
        /// adds "=" formulas summing combinations of those names, from the largest size down. For
        /// VOLTAGE, CURRENT, POWER and dBm the sizes run from the module count down to 2. The
        /// charge-like categories give single names only.
        /// </summary>
        private void GenerateCategoryItems(ref List<TraceEnum.eChannelId> moduleList, TraceEnum.eCategoryId categoryId, ref List<string> formulaLists)
        {
            string[] input = null;
            List<string> channelNames = new List<string>();
            // Lower bound, exclusive, of the combination sizes below. It stays 1 (sizes down to 2)
            // unless a charge-like category sets it to 0 so that size 1 is used.
            int subStratValue = 1;
            // Largest combination size; it starts at the module count and the charge-like
            // categories drop it to 1. An empty module list gives 0, and no formulas are added.
            int maxWhile = moduleList.Count;
            int moduleListCount = 0;
            foreach (TraceEnum.eChannelId item in moduleList)
            {
                string abbreviation = TraceEnum.Instance.GetChannelAbbreviationString(item);
                switch (categoryId)
                {
                    case TraceEnum.eCategoryId.CURRENT:
                        channelNames.Add("I" + abbreviation);
                        break;

                    case TraceEnum.eCategoryId.POWER:
                        channelNames.Add("P" + abbreviation);
                        break;

                    case TraceEnum.eCategoryId.Charge:
                        // Only the first name carries a readable label. Example: abbreviations 1
                        // and 2 give "Q1 (Charge 1)" and "Q2", which later become "=Q1 (Charge 1)"
                        // and "=Q2".
                        if (moduleListCount == 0)
                        {
                            channelNames.Add("Q" + abbreviation + " (Charge " + abbreviation + ")");
                        }
                        else
                        {
                            channelNames.Add("Q" + abbreviation);
                        }
                        // With the size range reduced to exactly 1, each charge name becomes a
                        // formula of its own and no sums are built.
                        maxWhile = 1;
                        subStratValue = 0;
                        break;

                    case TraceEnum.eCategoryId.Energy:
                        if (moduleListCount == 0)
                        {
                            channelNames.Add("E" + abbreviation + " (Energy " + abbreviation + ")");
                        }
                        else
                        {
                            channelNames.Add("E" + abbreviation);
                        }
                        maxWhile = 1;
                        subStratValue = 0;
                        break;

                    case TraceEnum.eCategoryId.Joule:
                        if (moduleListCount == 0)
                        {
                            channelNames.Add("J" + abbreviation + " (Joule " + abbreviation + ")");
                        }
                        else
                        {
                            channelNames.Add("J" + abbreviation);
                        }
                        maxWhile = 1;
                        subStratValue = 0;
                        break;

                    case TraceEnum.eCategoryId.Resistance:
                        if (moduleListCount == 0)
                        {
                            channelNames.Add("R" + abbreviation + " (Resistance " + abbreviation + ")");
                        }
                        else
                        {
                            channelNames.Add("R" + abbreviation);
                        }
                        maxWhile = 1;
                        subStratValue = 0;
                        break;

                    case TraceEnum.eCategoryId.VOLTAGE:
                    case TraceEnum.eCategoryId.dBm:
                    // Any category not handled above is treated like VOLTAGE and gets the "V"
                    // prefix.
                    default:
                        channelNames.Add("V" + abbreviation);
                        break;
                }
                moduleListCount = moduleListCount + 1;
            }

            input = new string[channelNames.Count];
            for (int i = 0; i < channelNames.Count; i++)
            {
                input[i] = channelNames[i];
            }

            // Sizes run downwards, so larger sums come first in formulaLists. Sizes above 4 match
            // no case below and add nothing.
            for (int j = maxWhile; j > subStratValue; j--)
            {
                // Each item yielded is one selection of j names taken from input.
                Combinations<string> combinations = new Combinations<string>(input, j);
                switch (j)
                {
                    case 4:
                        foreach (IList<string> item in combinations)
                        {
                            formulaLists.Add(string.Format("={0}+{1}+{2}+{3}", item[0], item[1], item[2], item[3]));
                        }
                        break;

                    case 3:
                        // With exactly four modules the three-name sums are left out, so the list
                        // goes from the four-name sum straight to the pairs. Example: names V1 to
                        // V4 give "=V1+V2+V3+V4" followed by the pairs.
                        if (moduleList.Count != 4)
                        {
                            foreach (IList<string> item in combinations)
                            {
                                formulaLists.Add(string.Format("={0}+{1}+{2}", item[0], item[1], item[2]));
                            }
                        }
                        break;

                    case 2:
                        foreach (IList<string> item in combinations)
                        {
                            formulaLists.Add(string.Format("={0}+{1}", item[0], item[1]));
                        }
                        break;

                    // Reached only for the charge-like categories, where subStratValue is 0. It
                    // gives one "=name" formula per module.
                    case 1:
                        foreach (IList<string> item in combinations)
                        {
                            formulaLists.Add(string.Format("={0}", item[0]));
                        }
                        break;
                }
            }
        }

        public GlobalEnum.ModeSource GetModeSource()
        {
            return GlobalEnum.ModeSource.Active;
        }

        public bool IsInstalledModule(TraceEnum.eChannelId channelId)
        {
            bool isInstalled = false;

            switch (channelId)
            {
                default:
                    break;
            }

            return isInstalled;
        }

        public bool IsInstalledModule(TraceEnum.eInstrumentId instrument, TraceEnum.eChannelId channelId)
        {
            bool isInstalled = false;

            switch (channelId)
            {
                default:
                    break;
            }

            return isInstalled;
        }
    }
}
