/*
 * Parses a sum or difference of terms, with an optional leading sign, into a left-leaning tree
 * returned by GetNode. A leading '+' or '-' becomes a sign node whose only child is the whole
 * first term. So -a*b+c gives Plus(SignMinus(a*b), c), and later terms chain to the left as in
 * CSimpexTerm.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpleExpression : CParseObject
	{
		CExpressionNode m_ValueNode;
		public CSimpleExpression() {}

		public override void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token)
		{
			const int ttPlus = (int)CSimpexToken.ETokenType.Plus;
			const int ttMinus = (int)CSimpexToken.ETokenType.Minus;

			CExpressionNode OperationNode = null;
     
			if (Token.TokenType == ttPlus)
			{
				OperationNode = new COperationNode( COperationNode.EOPERATION.SignPlus );
				Parser.GetNextToken(ref Token);
			}
			else if (Token.TokenType == ttMinus)
			{
				OperationNode = new COperationNode(COperationNode.EOPERATION.SignMinus);
				Parser.GetNextToken(ref Token);
			}
			
			if(OperationNode != null)
			{
				m_ValueNode = OperationNode;
			}

			CSimpexTerm Term = new CSimpexTerm();
			Term.Parse(Executor, Parser, ref Token);
			CExpressionNode RightTermNode = Term.Node;
			// With a sign node, the first term becomes its left child. Otherwise the term node
			// itself starts the tree.
			if (m_ValueNode != null)
			{
				m_ValueNode.AddLeft(RightTermNode);
			}
			else
			{
				m_ValueNode = RightTermNode;
			}

			while (Token.TokenType == ttPlus || Token.TokenType == ttMinus)
			{
     			CExpressionNode OperationNode2 = null;

				if (Token.TokenType == ttPlus)
				{
					OperationNode2 = new COperationNode( COperationNode.EOPERATION.Plus );
					Parser.GetNextToken(ref Token);
				}
				else if (Token.TokenType == ttMinus)
				{
					OperationNode2 = new COperationNode( COperationNode.EOPERATION.Minus );
					Parser.GetNextToken(ref Token);
				}
				else
				{
					Parser.Error("Expected + or -");
					Parser.GetNextToken(ref Token);
				}
				if (OperationNode2 != null)
				{
					CSimpexTerm Term1 = new CSimpexTerm();
					Term1.Parse(Executor, Parser, ref Token);
					CExpressionNode TermNode = Term1.Node;
					// The tree built so far becomes the left operand, so a-b-c evaluates as
					// (a-b)-c.
					OperationNode2.AddLeft(m_ValueNode);
					OperationNode2.AddRight(TermNode);
					m_ValueNode = OperationNode2;
				}
			}
		}

		public CExpressionNode GetNode { get {return m_ValueNode;} }
	}
}
