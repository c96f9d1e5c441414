/*
 * Builds an expression tree from the parser's token stream. Parse reads one token and stops,
 * resetting the parser's line number, unless that token is an InputSignalName, Operator or
 * Combination. It then reads to EOF, adding signal names as children of the root node and taking
 * the root's NodeType from operators. Open brackets, and a "Delay" operator treated as one, hand
 * over to the recursive getBraceToken, which gathers a group into a "Route" node wrapped in a
 * Brace or DelayChild token. Once the root becomes OperatorDelay, later operators no longer change
 * its type.
 */
using System.Globalization;

namespace DalnoRel.Service.Parser.TriggerParser
{
    public class TGSimpexExpression : TGParseObject
    {
        private TGExpressionNode m_RootNode = null;

        public TGExpressionNode RootNode
        {
            get
            {
                return m_RootNode;
            }
            set
            {
                m_RootNode = value;
            }
        }

        public TGSimpexExpression()
        {
            m_RootNode = new TGVariableNode("Expression1");
        }

        public override void Parse(TGExecutor Executor, TGExpressionParser Parser, ref TGToken Token)
        {
            TGToken currentToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);
            TGToken braceToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);

            Parser.GetNextToken(ref currentToken);

            if (currentToken.TokenClass != TGToken.ETokenClass.InputSignalName
                && currentToken.TokenClass != TGToken.ETokenClass.Operator
                && currentToken.TokenClass != TGToken.ETokenClass.Combination)
            {
                Parser.ResetLineNumber();
                return;
            }

            if (currentToken.TokenClass == TGToken.ETokenClass.InputSignalName)
            {
                m_RootNode.Childs.Add(currentToken);
            }
            if (currentToken.TokenClass == TGToken.ETokenClass.Operator)
            {
                RootNode.NodeType = (TGToken.DetailTokenType)currentToken.TokenType;
            }

            TGToken operatorToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);

            // A leading Combination such as an open bracket is handled inside the loop through
            // currentToken, so no further token is read here.
            if (currentToken.TokenClass != TGToken.ETokenClass.Combination)
            {
                Parser.GetNextToken(ref operatorToken);
            }
            while (operatorToken.TokenClass != TGToken.ETokenClass.EOF)
            {
                if (operatorToken.TokenClass == TGToken.ETokenClass.Operator ||
                    currentToken.TokenClass == TGToken.ETokenClass.Combination ||
                    operatorToken.TokenClass == TGToken.ETokenClass.Combination)
                {
                    // After a Delay operator has set OperatorDelay, later operators leave the root
                    // type alone.
                    if (RootNode.NodeType != TGToken.DetailTokenType.OperatorDelay)
                    {
                        RootNode.NodeType = (TGToken.DetailTokenType)operatorToken.TokenType;
                    }
                    TGToken secondOperatorToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);

                    // When a bracket is already in hand, no extra token is read.
                    if (currentToken.TokenClass != TGToken.ETokenClass.Combination && operatorToken.TokenClass != TGToken.ETokenClass.Combination)
                    {
                        Parser.GetNextToken(ref secondOperatorToken);

                        if (secondOperatorToken.TokenClass == TGToken.ETokenClass.InputSignalName)
                        {
                            m_RootNode.Childs.Add(secondOperatorToken);
                        }

                        // The case-sensitive "Delay" operator is rewritten as an open bracket.
                        // This sends the tokens after it through getBraceToken as a delay group.
                        if (secondOperatorToken.TokenClass == TGToken.ETokenClass.Operator && secondOperatorToken.Value.Equals("Delay"))
                        {
                            RootNode.NodeType = TGToken.DetailTokenType.OperatorDelay;
                            secondOperatorToken.TokenClass = TGToken.ETokenClass.Combination;
                            secondOperatorToken.TokenType = (int)TGToken.DetailTokenType.OperatorOpenBracket;
                        }
                    }

                    // Any of the three tokens being an open bracket starts a group, and the
                    // resulting Brace or DelayChild token becomes a child of the root.
                    if (((secondOperatorToken.TokenClass == TGToken.ETokenClass.Combination && secondOperatorToken.TokenType == (int)TGToken.DetailTokenType.OperatorOpenBracket)
                        || (currentToken.TokenClass == TGToken.ETokenClass.Combination && currentToken.TokenType == (int)TGToken.DetailTokenType.OperatorOpenBracket
                        || (operatorToken.TokenClass == TGToken.ETokenClass.Combination && operatorToken.TokenType == (int)TGToken.DetailTokenType.OperatorOpenBracket))))
                    {
                        braceToken = getBraceToken(Parser, RootNode.NodeType);
                        m_RootNode.Childs.Add(braceToken);
                        if (currentToken.TokenClass == TGToken.ETokenClass.Combination)
                        {
                            // Clearing the Combination class stops the leading bracket from
                            // starting another group on every later iteration.
                            currentToken.TokenClass = TGToken.ETokenClass.None;
                        }
                    }
                }
                else if (operatorToken.TokenClass == TGToken.ETokenClass.InputSignalName)
                {
                    // TGToken is a class, and operatorToken is refilled by the GetNextToken call
                    // below, so a copy is stored instead of the reused object.
                    TGToken operandToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);
                    operandToken.TokenClass = operatorToken.TokenClass;
                    operandToken.DetailToken = operatorToken.DetailToken;
                    operandToken.Value = operatorToken.Value;
                    operandToken.TokenType = operatorToken.TokenType;
                    m_RootNode.Childs.Add(operandToken);
                }
                Parser.GetNextToken(ref operatorToken);
            }
            // Reset at both exits of Parse.
            Parser.ResetLineNumber();
        }

        /// <summary>
        /// Recursively reads tokens up to the matching close bracket or EOF. Inside a delay group,
        /// the last number seen becomes DelayTime; for example, "(A 2.5)" gives 2.5. Nested groups
        /// inherit the delay type.
        /// </summary>
        private TGToken getBraceToken(TGExpressionParser Parser, TGToken.DetailTokenType nodeType)
        {
            TGToken braceToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);
            double delayTime = 0;
            Parser.GetNextToken(ref braceToken);
            TGExpressionNode currentNode = new TGVariableNode("Route");
            if (nodeType == TGToken.DetailTokenType.OperatorDelay)
            {
                currentNode.NodeType = nodeType;
            }
            // Ends at the matching close bracket or, without an error, at EOF.
            while (braceToken.TokenType != (int)TGToken.DetailTokenType.OperatorCloseBracket && braceToken.TokenClass != TGToken.ETokenClass.EOF)
            {
                TGToken operandToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);
                operandToken.TokenClass = braceToken.TokenClass;
                operandToken.DetailToken = braceToken.DetailToken;
                operandToken.Value = braceToken.Value;
                operandToken.TokenType = braceToken.TokenType;
                if (operandToken.TokenClass == TGToken.ETokenClass.InputSignalName)
                {
                    currentNode.Childs.Add(operandToken);
                }
                else if (operandToken.TokenClass == TGToken.ETokenClass.Operator)
                {
                    // An operator inside the group replaces the group's type, including the delay
                    // type set above. The wrapper class still follows nodeType.
                    currentNode.NodeType = (TGToken.DetailTokenType)operandToken.TokenType;
                }
                else if (operandToken.TokenClass == TGToken.ETokenClass.Combination && operandToken.TokenType == (int)TGToken.DetailTokenType.OperatorOpenBracket)
                {
                    // The nested call consumes its own close bracket, so this loop resumes after
                    // the inner group.
                    currentNode.Childs.Add(getBraceToken(Parser, nodeType));
                }
                if (nodeType == TGToken.DetailTokenType.OperatorDelay && operandToken.TokenClass == TGToken.ETokenClass.Number)
                {
                    // Invariant culture makes '.' the decimal separator whatever the machine's
                    // locale. Numbers outside delay groups are not kept.
                    delayTime = System.Convert.ToDouble(operandToken.Value, CultureInfo.InvariantCulture);
                }
                Parser.GetNextToken(ref braceToken);
            }

            TGToken nodeToken = new TGSimpexToken(TGToken.DetailTokenType.Empty);
            nodeToken.OperatorNode = currentNode;

            if (nodeType == TGToken.DetailTokenType.OperatorDelay)
            {
                nodeToken.TokenClass = TGToken.ETokenClass.DelayChild;
                // Stays 0 when the delay group holds no number.
                nodeToken.OperatorNode.DelayTime = delayTime;
            }
            else
            {
                nodeToken.TokenClass = TGToken.ETokenClass.Brace;
            }
            return nodeToken;
        }
    }
}
