/*
 * Tests how TGParserManager turns trigger text into an expression tree of nodes and child tokens.
 * The tests cover plain operators, bracket groups, delays with a time, and reuse of an expression
 * slot. Each test builds its own TGParserManager, so no parse result carries over between tests.
 */
using System.Linq;
using DalnoRel.Service.Parser.TriggerParser;
using Xunit;

namespace DalnoRel.Service.Parser.Tests
{
    public class TriggerTests
    {
        [Fact]
        public void OperatorSetsRootTypeAndSignalsBecomeChildren()
        {
            TGParserManager manager = new TGParserManager();

            // The binary operator becomes the root's node type, and its two operands become the
            // root's children.
            manager.ParsingInputs(ExpressionEnum.Expression1, "Thr1 AND DigPin2");
            TGExpressionNode root = manager.GetRootNode(ExpressionEnum.Expression1);

            Assert.Equal(TGToken.DetailTokenType.OperatorAnd, root.NodeType);
            Assert.Equal(2, manager.GetChildCounts(ExpressionEnum.Expression1));
            // Thr1 maps to the detailed type InputSignalThreshold1, while DigPin2 is checked only
            // by its text.
            Assert.Equal(TGToken.DetailTokenType.InputSignalThreshold1, (TGToken.DetailTokenType)root.Childs[0].TokenType);
            Assert.Equal("DigPin2", root.Childs[1].Value);
        }

        [Fact]
        public void BracketedGroupBecomesBraceChild()
        {
            TGParserManager manager = new TGParserManager();

            // The bracketed group becomes a single Brace child whose OperatorNode holds the inner
            // OR with its two signals.
            manager.ParsingInputs(ExpressionEnum.Expression2, "(Thr1 OR Thr2) AND CV");
            TGExpressionNode root = manager.GetRootNode(ExpressionEnum.Expression2);

            Assert.Equal(TGToken.DetailTokenType.OperatorAnd, root.NodeType);
            Assert.Equal(2, manager.GetChildCounts(ExpressionEnum.Expression2));
            Assert.Equal(TGToken.ETokenClass.Brace, root.Childs[0].TokenClass);
            Assert.Equal(TGToken.DetailTokenType.OperatorOr, root.Childs[0].OperatorNode.NodeType);
            Assert.Equal(2, root.Childs[0].OperatorNode.Childs.Count);
            Assert.Equal("CV", root.Childs[1].Value);
        }

        [Fact]
        public void DelayGivesDelayChildWithTime()
        {
            TGParserManager manager = new TGParserManager();

            // The bracket after Delay gives a DelayChild token whose node stores the time 2.5 and
            // holds DigPin1 as its first child.
            manager.ParsingInputs(ExpressionEnum.Expression1, "Thr1 Delay (DigPin1 2.5)");
            TGExpressionNode root = manager.GetRootNode(ExpressionEnum.Expression1);

            Assert.Equal(TGToken.DetailTokenType.OperatorDelay, root.NodeType);
            Assert.Equal(2, manager.GetChildCounts(ExpressionEnum.Expression1));
            TGToken delay = root.Childs[1];
            Assert.Equal(TGToken.ETokenClass.DelayChild, delay.TokenClass);
            Assert.Equal(2.5, delay.OperatorNode.DelayTime);
            Assert.Equal("DigPin1", delay.OperatorNode.Childs[0].Value);
        }

        [Fact]
        public void RejectedExpressionDoesNotLeakIntoTheNextParse()
        {
            TGParserManager manager = new TGParserManager();

            // The first input contains Foo; after the second parse of the same slot, the root must
            // hold only Thr2 and Thr3 under OR.
            manager.ParsingInputs(ExpressionEnum.Expression1, "Foo AND Thr1");
            manager.ParsingInputs(ExpressionEnum.Expression1, "Thr2 OR Thr3");
            TGExpressionNode root = manager.GetRootNode(ExpressionEnum.Expression1);

            Assert.Equal(TGToken.DetailTokenType.OperatorOr, root.NodeType);
            Assert.Equal(new[] { "Thr2", "Thr3" }, root.Childs.Select(c => c.Value));
        }
    }
}
