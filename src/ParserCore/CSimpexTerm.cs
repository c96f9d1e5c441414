/*
 * Parses a product or quotient of factors into a left-leaning tree, so operations group from the
 * left. For a/b*c, a is parsed first, then a Divide node takes a and b, and a Multiplay node takes
 * that node and c.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpexTerm : CParseObject
	{
	  CSimpexFactor m_Factor;
	  CExpressionNode	 m_ValueNode;

	  public CSimpexTerm()
	  {
	  }

	  public override void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token)
	  {
			const int ttAsterisk = (int)CSimpexToken.ETokenType.Multiplay;
			const int ttSlash = (int)CSimpexToken.ETokenType.Divide;

			m_Factor = new CSimpexFactor();
			m_Factor.Parse(Executor, Parser, ref Token);
			m_ValueNode = m_Factor.Node;

			while (Token.TokenType == ttAsterisk
				  || Token.TokenType == ttSlash)
			{
				CExpressionNode OperationNode = null;
            
				// The operator token is consumed before the right-hand factor is parsed, so the
				// factor parser starts on the operand.
				if (Token.TokenType == ttAsterisk)
				{
					OperationNode = new COperationNode(COperationNode.EOPERATION.Multiplay);
					Parser.GetNextToken(ref Token);
				}
				else if(Token.TokenType == ttSlash)
				{
					OperationNode = new COperationNode(COperationNode.EOPERATION.Divide);
					Parser.GetNextToken(ref Token);
				}        
				
				if(OperationNode != null)
				{
					CSimpexFactor Factor = new CSimpexFactor();
					Factor.Parse(Executor, Parser, ref Token);
					OperationNode.AddLeft(m_ValueNode);
					OperationNode.AddRight(Factor.Node);
					m_ValueNode = OperationNode;
				}
			}
	}

	public CExpressionNode Node { get { return m_ValueNode; }}
	}
}
