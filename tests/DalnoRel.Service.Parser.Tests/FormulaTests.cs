/*
 * Tests ParserManager end to end: sampling, functions, operators, errors, repeated and imported
 * points, function statistics, formula menu items, per-trace formula settings, multi-line scripts
 * and trace formulas. Most tests use the shared ParserManager.Instance, and the Manager helper
 * puts a fresh BasicWaveForm on it each time. Tests that need state of their own build a new
 * ParserManager or CExecutor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using DalnoRel.Service.Parser;
using DalnoRel.Service.Parser.ParserBasic;
using DalnoRel.Service.Parser.ParserCore;
using Xunit;

// The runners copy their errors into ParserManager.Instance, which the tests share.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalnoRel.Service.Parser.Tests
{
    public class FormulaTests
    {
        /// <summary>
        /// Builds the sample window; the end time itself is not sampled, as the expected arrays
        /// show.
        /// </summary>
        private static TimeInformation Time(double start, double end, double step)
        {
            return new TimeInformation { StartTime = start, EndTime = end, SamplingTime = step };
        }

        private static ParserManager Manager()
        {
            ParserManager manager = ParserManager.Instance;
            manager.Waveform = new BasicWaveForm();
            return manager;
        }

        /// <summary>
        /// Asserts that the formula is accepted and returns only the Y values. The defaults 0, 1
        /// and 0.25 give four samples, at x = 0, 0.25, 0.5 and 0.75.
        /// </summary>
        private static double[] Ys(string formula, double start = 0, double end = 1, double step = 0.25)
        {
            List<Point> points = new List<Point>();
            Assert.True(Manager().GeneratePoints(formula, Time(start, end, step), ref points));
            return points.Select(p => p.Y).ToArray();
        }

        [Fact]
        public void FormulaGivesOnePointPerSample()
        {
            ParserManager manager = Manager();
            List<Point> points = new List<Point>();

            // With the end excluded, 2*x gives four points, from (0, 0) to (0.75, 1.5).
            Assert.True(manager.GeneratePoints("2*x", Time(0, 1, 0.25), ref points));
            Assert.Equal(new[] { new Point(0, 0), new Point(0.25, 0.5), new Point(0.5, 1), new Point(0.75, 1.5) }, points);

            // GetPoints returns the sample count alone.
            Assert.Equal(4, manager.GetPoints("2*x", Time(0, 1, 0.25)));
            double[] list = new double[5];
            // The five-slot array holds 0 followed by the four samples, matching values written
            // from index 1.
            Assert.True(manager.GeneratePoints("y=2*x", Time(0, 1, 0.25), 1, ref list));
            Assert.Equal(new[] { 0, 0, 0.5, 1, 1.5 }, list);

            // The offset 10 shifts only X; Y is still computed from x = 0 to 0.75.
            Assert.True(manager.GeneratePoints("2*x", Time(0, 1, 0.25), 10, ref points));
            Assert.Equal(new[] { 10, 10.25, 10.5, 10.75 }, points.Select(p => p.X));
        }

        [Fact]
        public void FunctionsAndConditionalsAreEvaluated()
        {
            Assert.Equal(new[] { 0.5, 0.5, 0.5, 0.75 }, Ys("max(x,0.5)"));
            // The ternary works with or without brackets around the condition: 0.25 > 0.3 gives 0,
            // and 0.5 > 0.3 gives 1.
            Assert.Equal(new[] { 0.0, 0, 1, 1 }, Ys("x>0.3?1:0"));
            Assert.Equal(new[] { 0.0, 0, 1, 1 }, Ys("(x>0.3)?1:0"));
            Assert.Equal(new[] { 1.0, -1, 1, -1 }, Ys("square(x,2)"));
            // The window from 0 to 0.5 with a step of 0.5 yields a single sample, expected to be
            // 3.
            Assert.Equal(new[] { 3.0 }, Ys("sinc(x,0,2,1,1,10)", 0, 0.5, 0.5));
            // trapezoid(x, height, base, delay, rise, top, fall, tail), with no rise and with no fall.
            Assert.Equal(new[] { 0.0, 0, 1, 0.5, 0, 0, 0, 0 }, Ys("trapezoid(x,1,0,0.25,0,0.25,0.5,1)", 0, 2));
            Assert.Equal(new[] { 0.0, 0, 0.5, 1 }, Ys("trapezoid(x,1,0,0.25,0.5,0.25,0,0.25)"));
        }

        [Fact]
        public void OperatorsAreReadWholeAndApartFromNumbers()
        {
            // In "3-x" the minus is an operator, not the sign of a number, so x = 0.25 gives 2.75.
            Assert.Equal(new[] { 3, 2.75, 2.5, 2.25 }, Ys("3-x"));
            // "5E-1" is one number, 0.5, so the minus inside an exponent is not read as
            // subtraction.
            Assert.Equal(new[] { 0.5, 0.75, 1, 1.25 }, Ys("x+5E-1"));
            // Each two-character comparison is read whole and yields 1 or 0; for example, x = 0.75
            // <= 0.5 gives 0.
            Assert.Equal(new[] { 1.0, 1, 1, 0 }, Ys("y=x<=0.5"));
            Assert.Equal(new[] { 0.0, 0, 1, 1 }, Ys("y=x>=0.5"));
            Assert.Equal(new[] { 0.0, 0, 1, 0 }, Ys("y=x==0.5"));
            Assert.Equal(new[] { 1.0, 1, 0, 1 }, Ys("y=x!=0.5"));
        }

        [Fact]
        public void MalformedNumberIsRejected()
        {
            List<Point> points = new List<Point>();

            // A second decimal point makes the number invalid, and the whole formula is rejected.
            Assert.False(Manager().GeneratePoints("y=1.2.3*x", Time(0, 1, 0.25), ref points));
            Assert.Equal("Invalid number", Manager().GetErrorString(0));
        }

        [Fact]
        public void TracePreviewBindsV1ToTheTimeAxis()
        {
            List<Point> points = new List<Point>();

            // In a trace preview V1 takes the sample time as its value, so V1*2 gives 0, 0.5, 1
            // and 1.5.
            Assert.True(Manager().GenerateTracePoints("V1*2", Time(0, 1, 0.25), ref points));
            Assert.Equal(new[] { 0, 0.5, 1, 1.5 }, points.Select(p => p.Y));
        }

        [Fact]
        public void RejectedFormulaReportsErrorAndPosition()
        {
            ParserManager manager = Manager();
            List<Point> points = new List<Point>();

            // In each of these cases the expected error position equals the formula's length: 4, 6
            // and 5.
            Assert.False(manager.GeneratePoints("x+*2", Time(0, 1, 0.25), ref points));
            Assert.Equal("Missing operator", manager.GetErrorString(0));
            Assert.Equal(4, manager.GetErrorPosition("x+*2"));

            Assert.False(manager.GeneratePoints("y=x+*2", Time(0, 1, 0.25), ref points));
            Assert.Equal(6, manager.GetErrorPosition("y=x+*2"));
            Assert.False(manager.GeneratePoints("=x+*2", Time(0, 1, 0.25), ref points));
            Assert.Equal(5, manager.GetErrorPosition("=x+*2"));

            // A function name with no '(' after it gives its own error.
            Assert.False(manager.GeneratePoints("sin+1", Time(0, 1, 0.25), ref points));
            Assert.Equal("Missing open parenthesis", manager.GetErrorString(0));
        }

        [Fact]
        public void ManyRepeatsSampleOnlyTheEdgeCycles()
        {
            ParserManager manager = Manager();
            List<Point> points = new List<Point>();

            // One cycle of 1 s in a 10 s component: x up to 3 and from 7 on.
            Assert.True(manager.GeneratePoints(1, 10, 100, "x", Time(0, 10, 0.25), ref points));
            // With 0.25 s steps, the samples kept from 0 to 3 and from 7 to the end add up to 25.
            Assert.Equal(25, points.Count);
            Assert.DoesNotContain(points, p => p.X > 3 && p.X < 7);

            // X starts at the start time 1, while the formula's x counts from 0, so Y equals X −
            // 1.
            Assert.True(manager.GeneratePoints4Formula(1, 1, 1, "x", Time(1, 2, 0.25), ref points));
            Assert.Equal(new[] { new Point(1, 0), new Point(1.25, 0.25), new Point(1.5, 0.5), new Point(1.75, 0.75) }, points);
        }

        [Fact]
        public void ImportedPointsAreRepeated()
        {
            List<Point> source = new List<Point> { new Point(0, 1), new Point(0.5, 2) };
            List<Point> points = new List<Point>();

            // Each copy of the two points is shifted by 1, the point count times their 0.5
            // spacing.
            Assert.True(Manager().GeneratePoints4Imported(3, source, ref points));
            Assert.Equal(new[] { 0, 0.5, 1, 1.5, 2, 2.5 }, points.Select(p => p.X));

            // From 100 repeats on: three copies, two flat join points, the last three copies.
            Assert.True(Manager().GeneratePoints4Imported(100, source, ref points));
            Assert.Equal(new[] { 0, 0.5, 1, 1.5, 2, 2.5, 3, 96.5, 97, 97.5, 98, 98.5, 99, 99.5 }, points.Select(p => p.X));
            // Both join points take Y 1, the first source point's value.
            Assert.Equal(new Point(3, 1), points[6]);
            Assert.Equal(new Point(96.5, 1), points[7]);

            // An empty source is rejected.
            Assert.False(Manager().GeneratePoints4Imported(3, new List<Point>(), ref points));
        }

        [Fact]
        public void CheckStatisticsCountsFunctions()
        {
            FormulaStatistic statistic = new FormulaStatistic();

            // Every occurrence is counted, nested ones included, so sin is counted 3 times.
            Assert.True(Manager().CheckStatistics("sin(x)+max(sin(x),cos(x))+power(x,sin(x))", Time(0, 1, 0.25), ref statistic));
            Assert.Equal(3UL, statistic.SinCount);
            Assert.Equal(1UL, statistic.PowerCount);
            Assert.Equal(1UL, statistic.MaxCount);
            Assert.Equal(1UL, statistic.CosCount);
        }

        [Fact]
        public void FormulaMenuItemsSumTheChannels()
        {
            List<TraceEnum.eChannelId> channels = new List<TraceEnum.eChannelId>
            {
                TraceEnum.eChannelId.Channel1, TraceEnum.eChannelId.Channel2, TraceEnum.eChannelId.Channel3, TraceEnum.eChannelId.Channel4
            };
            List<string> items = new List<string>();

            Manager().CreateFormulaMenuItem("VOLTAGE", ref channels, ref items);
            // The full four-channel sum comes first, then the six pairs in channel order.
            Assert.Equal(new[] { "=V1+V2+V3+V4", "=V1+V2", "=V1+V3", "=V1+V4", "=V2+V3", "=V2+V4", "=V3+V4" }, items);
            // "=V1+V2" run through GeneratePoints gives 0 at each sample.
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, Ys(items[1]));

            Manager().CreateFormulaMenuItem("Charge", ref channels, ref items);
            Assert.Equal(new[] { "=Q1 (Charge 1)", "=Q2", "=Q3", "=Q4" }, items);

            // An unknown category leaves the list as it was, still holding the 7 Charge items.
            Manager().CreateFormulaMenuItem("NoCategory", ref channels, ref items);
            Assert.Equal(7, items.Count);
        }

        [Fact]
        public void FormulaChoicesAreKeptPerTrace()
        {
            // A new ParserManager, rather than the shared one, so no earlier setting affects the
            // defaults checked here.
            ParserManager manager = new ParserManager();

            Assert.Equal(TraceEnum.TraceFormulaEnum.None, manager.GetFormulaTrace(GlobalEnum.Mode.Scope, TraceEnum.eTraceId.V2));
            Assert.True(manager.SetFormulaTrace(GlobalEnum.Mode.Scope, TraceEnum.eTraceId.V2, TraceEnum.TraceFormulaEnum.SumVoltageV1V2));
            Assert.Equal(TraceEnum.TraceFormulaEnum.SumVoltageV1V2, manager.GetFormulaTrace(GlobalEnum.Mode.Scope, TraceEnum.eTraceId.V2));
            // The choice is kept per mode as well as per trace, so DataLogger still reads None.
            Assert.Equal(TraceEnum.TraceFormulaEnum.None, manager.GetFormulaTrace(GlobalEnum.Mode.DataLogger, TraceEnum.eTraceId.V2));

            // An unset custom trace reads as a null formula and an UnKnown unit; setting one does
            // not touch the other traces.
            Assert.Null(manager.GetCustomFormulaTraceString(TraceEnum.eTraceId.V3));
            Assert.Equal(TraceEnum.eCategoryId.UnKnown, manager.GetCustomFormulaTraceUnit(TraceEnum.eTraceId.V3));
            Assert.True(manager.SetCustomFormulaTrace(GlobalEnum.Mode.Scope, TraceEnum.eTraceId.V3, "V1*2", TraceEnum.eCategoryId.POWER));
            Assert.Equal("V1*2", manager.GetCustomFormulaTraceString(TraceEnum.eTraceId.V3));
            Assert.Equal(TraceEnum.eCategoryId.POWER, manager.GetCustomFormulaTraceUnit(TraceEnum.eTraceId.V3));
            Assert.Null(manager.GetCustomFormulaTraceString(TraceEnum.eTraceId.V4));
        }

        [Fact]
        public void ScriptLinesEndAtTheirLineEnd()
        {
            ParserManager manager = Manager();
            List<Point> v1 = new List<Point> { new Point(0, 1), new Point(1, 2), new Point(2, 3) };
            List<Point> points = new List<Point>();

            // The "// one" comment is skipped up to the line end. "x$=0,1,0.25" sets the sample
            // range, so y=2*x gives four samples.
            Assert.True(manager.RunParser(ParserManager.CallFromEnum.Screen, 0, 0, 0, new List<string> { "x=1 // one\n", "x$=0,1,0.25\n", "y=2*x\n" }, "x", ref points));
            Assert.Equal(new[] { 0, 0.5, 1, 1.5 }, points.Select(p => p.Y));

            List<string> input = new List<string> { "x=1\n", "A_V1@=0\n", "x$=0,2,1\n", "y=A_V1@\n" };
            // A_V1@ is listed as a trace variable and is filled from v1, so y takes v1's Y values
            // 1, 2 and 3.
            Assert.True(manager.RunTraceParser1(input, "x", new List<string> { "A_V1@" }, ref v1, ref v1, ref v1, ref v1, ref points));
            Assert.Equal(new[] { 1.0, 2, 3 }, points.Select(p => p.Y));

            // A name defined twice is reported and parsing goes on.
            Assert.False(manager.RunParser(ParserManager.CallFromEnum.Screen, 0, 0, 0, new List<string> { "x=1\n", "x$=0,1,0.25\n", "x$=0,1,0.25\n", "y=x\n" }, "x", ref points));
            // The first recorded error names the duplicate definition.
            Assert.Equal(CBaseParser.ErrorCodeEnum.AlreadyDefinedVariable, manager.GrammerErrors[0].ErrorEnum);
            input = new List<string> { "x=1\n", "x$=0,2,1\n", "A_V1@=0\n", "A_V1@=0\n", "y=A_V1@\n" };
            // The same duplicate on the trace variable still lets RunTraceParser1 return true with
            // the same result.
            Assert.True(manager.RunTraceParser1(input, "x", new List<string> { "A_V1@" }, ref v1, ref v1, ref v1, ref v1, ref points));
            Assert.Equal(new[] { 1.0, 2, 3 }, points.Select(p => p.Y));
        }

        [Fact]
        public void ClearedExecutorParsesTheSameScriptAgain()
        {
            List<Point> v1 = new List<Point> { new Point(0, 1), new Point(1, 2) };
            List<Point> points = new List<Point>();
            CExecutor executor = new CSimpexExecutor();
            executor.SetVariableName("x");
            executor.SetDataPoints(v1, v1, v1, v1);

            for (int run = 0; run < 2; run++)
            {
                // Clear runs before each parse, so the second parse of the same script finishes
                // with the same result as the first.
                executor.Clear();
                CToken token = new CSimpexToken();
                new CSimpexList().WaveformParse(executor, new CExpressionParser(new List<string> { "x=1\n", "A_V1@=0\n" }, null), ref token);
            }
            // Index 1 picks the single point (1, 2) from v1.
            executor.ArrayIndex = 1;
            executor.ExecuteTrace(ref points);
            Assert.Equal(new[] { new Point(1, 2) }, points);
        }

        [Fact]
        public void ConstantPrintsAsTheTokenizerReadsIt()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The de-DE culture writes decimals with a comma; the constant must still print as
            // "0.5", the form the tokenizer reads.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("0.5", new CValueNode(0.5).ToString(null));
            }
            finally
            {
                // Restores the thread's culture so that later tests are unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TraceFormulaReadsCapturedTraces()
        {
            List<Point> v1 = new List<Point> { new Point(0, 1), new Point(1, 2), new Point(2, 3) };
            List<Point> v2 = new List<Point> { new Point(0, 10), new Point(1, 20), new Point(2, 30) };
            List<Point> empty = new List<Point>();
            List<Point> points = new List<Point>();
            // Only A_V1@ is listed as a trace variable, yet A_V2@ is still read from v2.
            List<string> input = new List<string> { "x=1\n", "x$=0,2,1\n", "A_V1@=0\n", "y=A_V1@+A_V2@\n" };

            Assert.True(Manager().RunTraceParser1(input, "x", new List<string> { "A_V1@" }, ref v1, ref v2, ref empty, ref empty, ref points));
            // Each sample sums v1 and v2: 1 + 10, 2 + 20 and 3 + 30.
            Assert.Equal(new[] { new Point(0, 11), new Point(1, 22), new Point(2, 33) }, points);
        }
    }
}
