/*
 * A command-line demo of the two parsers that writes everything to the console and returns 0 on
 * success, 1 when nothing could be built and 2 on a wrong argument count. "trigger EXPRESSION"
 * parses the expression into slot Expression1 of the shared TGParserManager and prints its tree.
 * Four arguments are a formula plus start, end and step times: they go through the shared
 * ParserManager, and each sample prints as an "X Y" line. If the formula is rejected, each grammar
 * error prints, followed by one error position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using DalnoRel.Service.Parser;
using DalnoRel.Service.Parser.ParserBasic;
using DalnoRel.Service.Parser.TriggerParser;

namespace FormulaExample
{
    /// <summary>
    /// FormulaExample.exe FORMULA START END STEP prints the points of a formula;
    /// FormulaExample.exe trigger EXPRESSION prints the tree of a trigger expression.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // This is checked before the four-argument form, so any two-argument call must start
            // with "trigger".
            if (args.Length == 2 && args[0] == "trigger")
            {
                TGParserManager.Instance.ParsingInputs(ExpressionEnum.Expression1, args[1]);
                TGExpressionNode root = TGParserManager.Instance.GetRootNode(ExpressionEnum.Expression1);
                if (root == null)
                {
                    Console.WriteLine("No expression");
                    return 1;
                }
                // Starts the recursion with no indent; each nested group adds four spaces.
                PrintNode(root, "");
                return 0;
            }

            if (args.Length != 4)
            {
                Console.WriteLine("Usage: FormulaExample.exe FORMULA START END STEP | FormulaExample.exe trigger EXPRESSION");
                return 2;
            }

            TimeInformation time = new TimeInformation();
            // The invariant culture makes "0.25" read the same on any locale; a malformed number
            // throws from double.Parse and is not caught here.
            time.StartTime = double.Parse(args[1], CultureInfo.InvariantCulture);
            time.EndTime = double.Parse(args[2], CultureInfo.InvariantCulture);
            time.SamplingTime = double.Parse(args[3], CultureInfo.InvariantCulture);

            ParserManager manager = ParserManager.Instance;
            // Each run gets a fresh BasicWaveForm on the singleton, as the tests' Manager helper
            // also does.
            manager.Waveform = new BasicWaveForm();
            List<Point> points = new List<Point>();
            if (!manager.GeneratePoints(args[0], time, ref points))
            {
                // Prints every collected error by index, then one position computed from the whole
                // formula.
                for (int i = 0; i < manager.GrammerErrors.Count; i++)
                {
                    Console.WriteLine(manager.GetErrorString(i));
                }
                Console.WriteLine("at position " + manager.GetErrorPosition(args[0]));
                return 1;
            }
            foreach (Point point in points)
            {
                // Invariant formatting keeps '.' as the decimal mark, matching how the arguments
                // were read.
                Console.WriteLine(point.X.ToString(CultureInfo.InvariantCulture) + " " + point.Y.ToString(CultureInfo.InvariantCulture));
            }
            return 0;
        }

        /// <summary>
        /// Prints a node's type, and its delay only when it is nonzero, then one line per child
        /// token. A child that carries an OperatorNode is printed recursively beneath it; the tests
        /// show that bracket groups and delay children carry one. For "(Thr1 OR Thr2) AND CV", the
        /// OperatorAnd root prints with a Brace child, whose OperatorOr subtree prints four spaces
        /// further in.
        /// </summary>
        private static void PrintNode(TGExpressionNode node, string indent)
        {
            Console.WriteLine(indent + "node " + node.NodeType + (node.DelayTime != 0 ? " delay " + node.DelayTime.ToString(CultureInfo.InvariantCulture) : ""));
            foreach (TGToken child in node.Childs)
            {
                // The cast prints the enum name of the token's detailed type, as the tests compare
                // it.
                Console.WriteLine(indent + "  " + child.TokenClass + " " + child.Value + " " + (TGToken.DetailTokenType)child.TokenType);
                if (child.OperatorNode != null)
                {
                    PrintNode(child.OperatorNode, indent + "    ");
                }
            }
        }
    }
}
