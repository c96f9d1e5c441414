/*
 * Parses a function call. The keyword token names the function, and the count from
 * CFunctionNode.GetParametrsCount decides how many argument expressions are read between
 * parentheses. Each argument is parsed into its own temporary container registered with the
 * executor and is added to the function node as a reference by name.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpexKeyword : CParseObject
	{
		CFunctionNode	m_FunctionNode;

		public CSimpexKeyword()
		{
		}

		public override void Parse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token
			)
		{
			const int ttComma = (int)CSimpexToken.ETokenType.Comma;
			const int ttLeftBracket = (int)CSimpexToken.ETokenType.OpenBracket;
			const int ttRightBracket = (int)CSimpexToken.ETokenType.CloseBracket;

			if (Token.TokenClass == CToken.ETokenClass.Keyword)
			{
				m_FunctionNode = new CFunctionNode(Token.Value, Token.TokenType);
				int nParametrsCount = CFunctionNode.GetParametrsCount(Token.TokenType);
				Parser.GetNextToken(ref Token);

				// A function with zero parameters takes no brackets and finishes here. A negative
				// count marks the function as unknown.
				if (nParametrsCount > 0)
				{
					if (Token.TokenType == ttLeftBracket)
					{
						Parser.GetNextToken(ref Token);


						// Exactly nParametrsCount arguments are parsed, and commas between them
						// are optional. Extra arguments are not consumed, so f(a,b) with one
						// parameter reports a missing ')' at b.
						for (int i = 0; i < nParametrsCount; ++i)
						{
							CExpressionContainer ValueContainer = new CExpressionContainer(Executor.GetTempExpressionName());
							Executor.AddExpresion(ValueContainer);
							CSimpexExpression Expression1 = new CSimpexExpression();
							Expression1.Parse(Executor, Parser, ref Token);
							ValueContainer.SetRoot(Expression1.Node);
							CExpressionNode ValueNode = new CExpessionNode(ValueContainer.Name);
							m_FunctionNode.AddParameter(ValueNode);
							if ((Token.TokenType == ttComma))
							{
								Parser.GetNextToken(ref Token);
							}
						}

						if (Token.TokenType == ttRightBracket)
						{
							Parser.GetNextToken(ref Token);
						}
						else
						{
							Parser.Error("Expected - ')'");
							Parser.Error(CBaseParser.ErrorCodeEnum.MissingCloseParenthesis);
							Parser.GetNextToken(ref Token);
						}
					}
					else
					{
						// A missing '(' is reported without consuming the token, and the function
						// node is still returned through Node.
						Parser.Error(CBaseParser.ErrorCodeEnum.MissingOpenParenthesis);
					}
				}
				else if (nParametrsCount < 0)
				{
					Parser.Error("Unknown parameters count for function " + m_FunctionNode.Name);
					Parser.GetNextToken(ref Token);
				}
			}
			else
			{
				Parser.Error("Expected function name");
				Parser.GetNextToken(ref Token);
			}
		}

		public CExpressionNode Node  {  get  {  return m_FunctionNode;  }  }
	}
}
