/*
 * Parses the "? true : false" tail of a conditional; the test expression has already been parsed
 * and is passed to the constructor. Each branch is parsed into its own named temporary container.
 * The resulting if node holds the two container names and takes the test expression's node as its
 * left child.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpexIf : CParseObject
	{
		CSimpexExpression m_TestExpresion;
		CSimpexExpression m_ExpressionForTrue;
		CSimpexExpression m_ExpressionForFalse;
		CExpressionNode	 m_IfNode;

		public CSimpexIf(CSimpexExpression TestExpresion)
		{
			m_TestExpresion = TestExpresion;
		}

		public override void Parse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token
			)
		{
			const int ttQuestion = (int)CSimpexToken.ETokenType.QuestionMark;
			const int ttColon = (int)CSimpexToken.ETokenType.Colon;

			// The current token must be '?'. Any other token is reported as an error, and Node
			// stays null.
			if (Token.TokenType == ttQuestion)
			{
				Parser.GetNextToken(ref Token);
				CExpressionContainer ValueContainer1;
				ValueContainer1 = new CExpressionContainer(Executor.GetTempExpressionName());
				Executor.AddExpresion(ValueContainer1);
				m_ExpressionForTrue = new CSimpexExpression();
				m_ExpressionForTrue.Parse(Executor, Parser, ref Token);
				ValueContainer1.SetRoot(m_ExpressionForTrue.Node);
				if (Token.TokenType == ttColon)
				{
					Parser.GetNextToken(ref Token);
					CExpressionContainer ValueContainer2;
					ValueContainer2 = new CExpressionContainer(Executor.GetTempExpressionName());
					Executor.AddExpresion(ValueContainer2);
					m_ExpressionForFalse = new CSimpexExpression();
					m_ExpressionForFalse.Parse(Executor, Parser, ref Token);
					ValueContainer2.SetRoot(m_ExpressionForFalse.Node);
					m_IfNode = new COperationIfNode(ValueContainer1.Name, ValueContainer2.Name);
					m_IfNode.AddLeft(m_TestExpresion.Node);
				}
				else
				{
					// Without ':', the true-branch container is still registered with the
					// executor, but no if node is created.
					Parser.Error("Expected ':'");
					Parser.GetNextToken(ref Token);
				}
			}
			else
			{
				Parser.Error("Expected '?'");
				Parser.GetNextToken(ref Token);
			}
		}

		public CExpressionNode Node  {  get  {  return m_IfNode;  }  }
	}
}
