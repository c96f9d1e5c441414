/*
 * Parses the smallest unit of an expression and builds the node that Node returns. That unit is a
 * number, a function call, a variable, an array reference, a parenthesised sub-expression or a '!'
 * negation. The term parser calls it, and it calls itself for '!'. All parsers advance the same
 * token through Parser.GetNextToken. A parenthesised expression is stored in a named temporary
 * container registered with the executor and is referred to only by that name. After a number, an
 * identifier, keyword or '(' causes a '*' token to be handed to the parser so the implicit product
 * is read as a multiplication.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpexFactor : CParseObject
	{
		 public enum EFACTOR_TYPE	{	None = 0, Number, Function, Variable, Expression, NotFactor, RangeVariable, Array }

		CSimpexFactor.EFACTOR_TYPE m_FactorType;
		double			 m_Value;
		string			 m_sVariable = "";
		CSimpexKeyword	 m_Keyword;
		CSimpexExpression m_Expression;
		CSimpexFactor    m_Factor;
		CExpressionNode	 m_ValueNode;

		public CSimpexFactor()
		{
			m_FactorType = CSimpexFactor.EFACTOR_TYPE.None;
		 }	

		 /// <summary>
		 /// Used by array definition lines. It builds an array node over the given points without
		 /// reading any tokens and returns it so the caller can root a container with it.
		 /// </summary>
		 public CExpressionNode SetFactor(CSimpexFactor.EFACTOR_TYPE factorType, string name, List<Point> dataPoints)
		 {
			 m_FactorType = factorType;
        	m_Value = 0;
        	m_ValueNode = new CArrayVariableNode(name, dataPoints);
        	return m_ValueNode;
        }


		public override void Parse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token
			)
		{
			const int ttLeftBracket = (int)CSimpexToken.ETokenType.OpenBracket;
			const int ttRightBracket = (int)CSimpexToken.ETokenType.CloseBracket;
			const int ttExclamation = (int)CSimpexToken.ETokenType.NotOperator;

			int nBackPosition = 0;

			if (Token.TokenClass == CToken.ETokenClass.Number)
			{
				m_FactorType = CSimpexFactor.EFACTOR_TYPE.Number;
				// GetDouble returns NaN when the text fails to parse. The error is reported, but a
				// value node is still created.
				m_Value = Token.GetDouble();
				if (double.IsNaN(m_Value))
				{
					Parser.Error(CBaseParser.ErrorCodeEnum.InvalidNumner);
				}
				m_ValueNode = new CValueNode(m_Value);
				Parser.GetNextToken(ref Token);
				// In "2x", the token after 2 is the identifier x, so BackPosition is 1 and a '*'
				// token is passed to Parser.AddToken with that offset.
				if (IsCanAddMultiply(ref Token, out nBackPosition) == true)
				{
					const char cMULTIPLY_CHAR = '*';
					Token.TokenClass = CToken.ETokenClass.Symbol;
					Token.Value = cMULTIPLY_CHAR.ToString();
					Parser.AddToken(ref Token, cMULTIPLY_CHAR, nBackPosition);
				}

			}
			else if (Token.TokenClass == CToken.ETokenClass.Keyword)
			{
				m_Keyword = new CSimpexKeyword();
				m_Keyword.Parse(Executor, Parser, ref Token);
				m_ValueNode = m_Keyword.Node;
				m_FactorType = CSimpexFactor.EFACTOR_TYPE.Function;
			}
			else if (Token.TokenClass == CToken.ETokenClass.Ident)
			{
				m_FactorType = CSimpexFactor.EFACTOR_TYPE.Variable ;
				m_sVariable = Token.Value;
				// A name already known to the executor becomes a reference node. An unknown name
				// is an error unless it matches the trace-name pattern, in which case it evaluates
				// here as the constant 0.
				if (Executor.GetVariable(m_sVariable) != null)
				{
					m_ValueNode = new CVariableNode(m_sVariable);
				}
				else
				{
					if (IsNotTraceVariable())
					{
						Parser.Error(CBaseParser.ErrorCodeEnum.NotDefinedVariable, m_sVariable);
					}
					else
					{
						m_ValueNode = new CValueNode(0);
					}
				}
				Parser.GetNextToken(ref Token);
			}
			else if (Token.TokenClass == CToken.ETokenClass.Array)
			{
				m_FactorType = CSimpexFactor.EFACTOR_TYPE.Variable;
				m_sVariable = Token.Value;
				// The array name is recorded as the executor's current selection, and the node is
				// built over the executor's current data points.
				Executor.CurrentSelectArrayString = m_sVariable;
				m_ValueNode = new CArrayVariableNode(m_sVariable, Executor.DataPoints);
				Parser.GetNextToken(ref Token);
			}
			else if (Token.TokenClass == CToken.ETokenClass.Combination)
			{
				if (Token.TokenType == ttLeftBracket)  //'('
				{
					m_FactorType = CSimpexFactor.EFACTOR_TYPE.Expression;
					// The inner expression gets its own temporary container, so the outer tree
					// refers to it by name through CExpessionNode.
					CExpressionContainer ValueContainer = new CExpressionContainer(Executor.GetTempExpressionName());
					Executor.AddExpresion(ValueContainer);
					m_Expression = new CSimpexExpression();
					Parser.GetNextToken(ref Token);
					m_Expression.Parse(Executor, Parser, ref Token);
					// If the inner expression yields no node, the ')' check and the node
					// assignment are both skipped, and Node stays null.
					if (m_Expression.Node != null)
					{
						ValueContainer.SetRoot(m_Expression.Node);
						if (Token.TokenType == ttRightBracket)
						{
							m_ValueNode = new CExpessionNode(ValueContainer.Name);
							Parser.GetNextToken(ref Token);
						}
						else
						{
							// A missing ')' reports both a text error and a coded error, and the
							// current token is consumed anyway.
							Parser.Error("Expected - ')'");
							Parser.Error(CBaseParser.ErrorCodeEnum.MissingCloseParenthesis);
							Parser.GetNextToken(ref Token);
						}
					}
				}
				else if (Token.TokenType == ttExclamation)
				{
					CExpressionNode OperationNode = null;
					OperationNode = new COperationNode(COperationNode.EOPERATION.NotOperator);
					m_FactorType = CSimpexFactor.EFACTOR_TYPE.NotFactor;
					m_Factor = new CSimpexFactor();
					Parser.GetNextToken(ref Token);
					// '!' applies to a single factor, so !a*b negates only a. The recursion also
					// allows !!a.
					m_Factor.Parse(Executor, Parser, ref Token);
					OperationNode.AddLeft(m_Factor.Node);
					m_ValueNode = OperationNode;
				}
				else
				{
					Parser.Error("Expected - '(' or '!'");
					Parser.GetNextToken(ref Token);
				}
			}
			else
			{
				// Any other token reports an error, and the rest of the line is skipped through
				// InforceGotoEndOfLine.
				Parser.Error("Expected - number, function name or variable name or '(' or '!'");
				Parser.Error(CBaseParser.ErrorCodeEnum.ExpectedNumberOrFunction);
				Parser.GetNextToken(ref Token);
				Parser.InforceGotoEndOfLine(ref Token);
			}			
		}

		/// <summary>
		/// Returns true only for an identifier, a keyword or "(" that is neither end of line nor
		/// end of file. In that case BackPosition is set to the length of that token's text.
		/// </summary>
		private bool IsCanAddMultiply(ref CToken Token, out int BackPosition)
		{
			BackPosition = 0;
			var flag = false;

			if ((Token.TokenType != (int)CToken.ETokenType.EndOfLine)
				&& (Token.TokenType != (int)CToken.ETokenType.EndOfFile))
			{
				if ((Token.TokenClass == CToken.ETokenClass.Ident
					|| Token.TokenClass == CToken.ETokenClass.Keyword) || Token.Value == "(")
				{
					BackPosition = Token.Value.Length;
					flag = true;
				}
			}

			return flag;
		}

		/// <summary>
		/// Returns false for names shaped like trace references. One shape is E, I, P, Q, R or V
		/// followed by a digit 1–4, at length 2 or 5, such as "V3". The other is A–D, then one of
		/// those letters, then a digit 1–4, at length 3, such as "BI2". For length 5 only the first
		/// two characters are checked, so "V3abc" also counts. Everything else, including null,
		/// returns true.
		/// </summary>
		private bool IsNotTraceVariable()
		{
			bool bNotRTrace = true;
			
			if (m_sVariable != null)
			{
				if (m_sVariable.Length == 2 || m_sVariable.Length == 3 || m_sVariable.Length == 5)
				{
					int nIndex = 0;
					if (m_sVariable.Length == 2 || m_sVariable.Length == 5)
					{
						switch (m_sVariable[0])
						{
						case 'E':
						case 'I':
						case 'P':
						case 'Q':
						case 'R':
						case 'V':
							if (int.TryParse($"{m_sVariable[1]}", out nIndex)==true && nIndex >=1 && nIndex <= 4)
							{
								bNotRTrace = false;
							}
							break;
						}
					}
					else
					{
						switch (m_sVariable[0])
						{
						case 'A':
						case 'B':
						case 'C':
						case 'D':
							switch (m_sVariable[1])
							{
							case 'E':
							case 'I':
							case 'P':
							case 'Q':
							case 'R':
							case 'V':
								if (int.TryParse($"{m_sVariable[2]}", out nIndex)==true && nIndex >= 1 && nIndex <= 4)
								{
									bNotRTrace = false;
								}
								break;
							}
							break;
						}
					}
				}
			}

			return bNotRTrace;
		}

		public CExpressionNode Node  { get { return m_ValueNode; } }
	}
}
