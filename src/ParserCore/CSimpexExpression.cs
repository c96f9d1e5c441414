/*
 * Builds one expression node from a token stream that Parse shares with its callers through the
 * ref Token. A first CSimpleExpression parses the left operand, and the token after it decides the
 * shape. One of eight operator tokens is consumed and becomes a COperationNode with that operand
 * on the left and a second CSimpleExpression on the right. End of file, end of line, comma, colon,
 * '?' and a close bracket stay unconsumed for the caller. Any other token is reported through
 * Parser, the rest of the line is skipped and the result is null.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// Parses a simple expression, optionally followed by one comparison, power or modulo operator
    /// and a second operand. The result is a single binary node, so "a&lt;b&lt;c" is not chained. A
    /// trailing '?' token wraps the result in a conditional.
    /// </summary>
    class CSimpexExpression : CParseObject
    {
        public CSimpexExpression()
        {

        }

        #region definitions
        /// <summary>
        /// Kept after Parse; the second operand parser is created only when an operator follows the
        /// first.
        /// </summary>
        CSimpleExpression m_SimpleExpression1;
        /// <summary>
        /// Empty when no operator followed; each operator case sets it together with OperationNode.
        /// </summary>
        CSimpexToken.ETokenType m_Operation;
        CSimpleExpression m_SimpleExpression2;
        CSimpexIf m_SimpexIf;

        /// <summary>
        /// Null until Parse has run, and null after the error path.
        /// </summary>
        CExpressionNode m_ExpressionNode;
        #endregion

        public override void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token)
        {
            #region definitions
            CExpressionNode OperationNode = null;
            CExpressionNode SimpleExpression = null;
            #endregion

            m_SimpleExpression1 = new CSimpleExpression();
            m_SimpleExpression1.Parse(Executor, Parser, ref Token);
            SimpleExpression = m_SimpleExpression1.GetNode;

            m_ExpressionNode = SimpleExpression;

            // Reset on each call, so a reused object does not keep the operator of an earlier
            // parse.
            m_Operation = CSimpexToken.ETokenType.Empty;

            // Each operator case consumes the operator token, so the right operand's parse starts
            // on the token after it.
            switch (Token.TokenType)
            {
                case (int)CSimpexToken.ETokenType.IsEqual:
                    m_Operation = CSimpexToken.ETokenType.IsEqual;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsEqual);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.IsNotEqual:
                    m_Operation = CSimpexToken.ETokenType.IsNotEqual;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsNotEqual);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.IsLessAs:
                    m_Operation = CSimpexToken.ETokenType.IsLessAs;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsLess);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.IsBiggerAs:
                    m_Operation = CSimpexToken.ETokenType.IsBiggerAs;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsBigger);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.IsBiggerOrEqualAs:
                    m_Operation = CSimpexToken.ETokenType.IsBiggerOrEqualAs;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsBiggerOrEqual);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.IsLessOrEqualAs:
                    m_Operation = CSimpexToken.ETokenType.IsLessOrEqualAs;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.IsLessOrEqual);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.Power:
                    m_Operation = CSimpexToken.ETokenType.Power;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.Power);
                    Parser.GetNextToken(ref Token);
                    break;

                case (int)CSimpexToken.ETokenType.Modulo:
                    m_Operation = CSimpexToken.ETokenType.Modulo;
                    OperationNode = new COperationNode(COperationNode.EOPERATION.Modulo);
                    Parser.GetNextToken(ref Token);
                    break;

                // These terminators leave Token in place for the caller to act on.
                case (int)CToken.ETokenType.EndOfFile:
                    break;

                case (int)CToken.ETokenType.EndOfLine:
                    break;

                case (int)CSimpexToken.ETokenType.Comma:
                    break;

                case (int)CSimpexToken.ETokenType.Colon:
                    break;

                case (int)CSimpexToken.ETokenType.QuestionMark:
                    break;

                // A close bracket ends the expression the same way EOF does.
                case (int)CSimpexToken.ETokenType.CloseBracket:
                    break;

                default:
                    // A Symbol token still typed NullValue is reported as an unknown symbol; any
                    // other token is reported as a missing operator. Each case is reported twice,
                    // once as text and once as a code.
                    if ((Token.TokenClass == CToken.ETokenClass.Symbol) &&
                                 (Token.TokenType == (int)CToken.ETokenType.NullValue))
                    {
                        // The first character's code goes into the message in hex, so '#' gives
                        // "Unknown symbol found # - 0x23".
                        int chunknown = Token.Value[0];
                        Parser.ErrorAndSkipLine("Unknown symbol found " + Token.Value + " - 0x" + chunknown.ToString("X"));
                        Parser.ErrorAndSkipLine(CBaseParser.ErrorCodeEnum.UnknownSymbol, Token.Value);
                    }
                    else
                    {
                        Parser.ErrorAndSkipLine("Expected ==, <, >, <=, >=, !=, ?");
                        Parser.ErrorAndSkipLine(CBaseParser.ErrorCodeEnum.MissingOperator);
                    }
                    // After reporting, one more token is read and the rest of the line is skipped.
                    // SimpleExpression is cleared so that this line yields a null node.
                    Parser.GetNextToken(ref Token);

                    Parser.InforceGotoEndOfLine(ref Token);
                    SimpleExpression = null;

                    break;
            }

            // Check for compare operator
            if (OperationNode != null && m_Operation != CSimpexToken.ETokenType.Empty)
            {
                // The left operand is attached before the second CSimpleExpression moves Token
                // past the right operand.
                OperationNode.AddLeft(SimpleExpression);
                m_SimpleExpression2 = new CSimpleExpression();
                m_SimpleExpression2.Parse(Executor, Parser, ref Token);
                CExpressionNode SimpleExpression2 = m_SimpleExpression2.GetNode;
                OperationNode.AddRight(SimpleExpression2);
                m_ExpressionNode = OperationNode;
            }
            else
            {
                m_ExpressionNode = SimpleExpression;
            }

            // Checked after the operator step, so in a<b? the whole comparison becomes the
            // condition. CSimpexIf receives this object, and its Node replaces the result.
            if (Token.TokenType == (int)CSimpexToken.ETokenType.QuestionMark)
            {
                m_SimpexIf = new CSimpexIf(this);
                m_SimpexIf.Parse(Executor, Parser, ref Token);

                m_ExpressionNode = m_SimpexIf.Node;
            }
        }

        /// <summary>
        /// Null before Parse runs.
        /// </summary>
        public CExpressionNode Node
        {
            get
            {
                return m_ExpressionNode;
            }
        }
    }
}
