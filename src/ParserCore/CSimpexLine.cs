/*
 * Parses one statement line and registers what it defines with the executor. An identifier starts
 * "name = expression", whose tree goes into a container named after the variable. A range token
 * reads "name = min, max, step". An array token reads "name = index" and binds an array node. A
 * keyword line is parsed as a function call. Names already present are reported as errors. A
 * trailing end-of-line token is consumed so the list parser starts on the next line's first token.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
	internal class CSimpexLine : CParseObject
	{
		// uses classes: 
		//		CSimpexVariable();
		//		CSimpexExpression();
		//		CSimpexKeyword();
		CSimpexVariable		m_Variable;
		CRangeVariable		m_Range;
		CArrayVariable		m_Array;
		CSimpexExpression	m_Expession;
		CSimpexKeyword		m_Keyword;

		public CSimpexLine() {}

		public override void Parse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token
			)
		{
			const int ttEquals = (int)CSimpexToken.ETokenType.Equals;
			const int ttComma = (int)CSimpexToken.ETokenType.Comma;

			if (Token.TokenClass == CToken.ETokenClass.Ident)
			{
				// The variable is registered before '=' is checked, so a line that fails later
				// still leaves the name registered.
				if (Executor.IsVariablePresent(Token.Value) == false)
				{
					m_Variable = new CSimpexVariable(Token.Value);
					Executor.AddVariable(m_Variable);

					Parser.GetNextToken(ref Token);
					if (Token.TokenType == ttEquals)
					{
						Parser.GetNextToken(ref Token);
						// A right side starting with the identifier y is refused, and the method
						// returns at once without reading further tokens.
						if ((Token.Value == "y") && (Token.TokenClass == CToken.ETokenClass.Ident))
						{
							Parser.Error(CBaseParser.ErrorCodeEnum.AlreadyDefinedY);
							return;
						}
						else
						{
                    		CExpressionContainer ValueContainer = new CExpressionContainer(m_Variable.Name);
							Executor.AddExpresion(ValueContainer);
							m_Expession = new CSimpexExpression();
							m_Expession.Parse(Executor, Parser, ref Token);
							if (m_Expession.Node != null)
							{
								ValueContainer.SetRoot(m_Expession.Node);
							}
						}
					}
					else
					{
						Parser.Error("Expected '='");
						Parser.GetNextToken(ref Token);
					}
				}
				else
				{
					Parser.Error("Variable " + Token.Value + " already defined");
					Parser.Error(CBaseParser.ErrorCodeEnum.AlreadyDefinedVariable, Token.Value);
					Parser.GetNextToken(ref Token);
				}
			}
			else if (Token.TokenClass == CToken.ETokenClass.Range)
			{
				if (Executor.IsRangeVariablePresent(Token.Value) == false)
				{
					m_Range = new CRangeVariable(Token.Value);
					Executor.AddRangeVariable(m_Range);
					Parser.GetNextToken(ref Token);
					if (Token.TokenType == ttEquals)
					{
						Parser.GetNextToken(ref Token);
						// Range bounds are single number tokens, not expressions, so "= 0, 10,
						// 0.5" sets min 0, max 10 and step 0.5. A token that is not a number
						// yields 0 from GetDouble.
						m_Range.MinValue = Token.GetDouble();
						Parser.GetNextToken(ref Token);
						if (Token.TokenType == ttComma)
						{
							Parser.GetNextToken(ref Token);
							m_Range.MaxValue = Token.GetDouble();
							Parser.GetNextToken(ref Token);
							if (Token.TokenType == ttComma)
							{
								Parser.GetNextToken(ref Token);
								m_Range.Step = Token.GetDouble();
								Parser.GetNextToken(ref Token);
							}
							else
							{
								Parser.Error("Expected ','");
								Parser.GetNextToken(ref Token);
							}
						}
						else
						{
							Parser.Error("Expected ','");
							Parser.GetNextToken(ref Token);
						}
					}
					else
					{
						Parser.Error("Expected '='");
						Parser.GetNextToken(ref Token);
					}
				}
				else
				{
					Parser.Error(CBaseParser.ErrorCodeEnum.AlreadyDefinedVariable, Token.Value);
					Parser.GetNextToken(ref Token);
				}
			}
			else if (Token.TokenClass == CToken.ETokenClass.Array)
			{
				if (Executor.IsArrayVariablePresent(Token.Value) == false)
				{
					m_Array = new CArrayVariable(Token.Value);
					Executor.AddArrayVariable(m_Array);
					Parser.GetNextToken(ref Token);
					if (Token.TokenType == ttEquals)
					{
						Parser.GetNextToken(ref Token);
						// The index must be a single integer token; GetInt gives 0 for anything
						// that is not a number. The array node comes from the executor's current
						// data points, not from the line text.
						m_Array.IndexValue = Token.GetInt();
						Parser.GetNextToken(ref Token);
						CExpressionContainer ValueContainer = new CExpressionContainer(m_Array.Name);
						Executor.AddExpresion(ValueContainer);
						CSimpexFactor Factor = new CSimpexFactor();
						Executor.CurrentSelectArrayString = m_Array.Name;
						CExpressionNode ValueNode = Factor.SetFactor(CSimpexFactor.EFACTOR_TYPE.Array,
							                                       m_Array.Name,
							                                       Executor.DataPoints);
						if (ValueNode != null)
						{
							ValueContainer.SetRoot(ValueNode);
						}
					}
					else
					{
						Parser.Error("Expected ','");
						Parser.GetNextToken(ref Token);
					}
				}
				else
				{
					Parser.Error(CBaseParser.ErrorCodeEnum.AlreadyDefinedVariable, Token.Value);
					Parser.GetNextToken(ref Token);
				}
			}
			else if (Token.TokenClass == CToken.ETokenClass.Keyword)
			{
				// A bare function-call line gets a container named after the current line number.
				CExpressionContainer ValueContainer = new CExpressionContainer(Parser.LineNumber.ToString());
				Executor.AddExpresion(ValueContainer);
				m_Keyword = new CSimpexKeyword();
				m_Keyword.Parse(Executor, Parser, ref Token);
			}
			else
			{
				Parser.Error("Expected identifier or function name");
				Parser.GetNextToken(ref Token);
			}
			
			// Only one EOL token is skipped here. Any other leftover token stays for the list
			// parser to handle.
			if (Token.TokenClass == CToken.ETokenClass.EOL)
			{
				Parser.GetNextToken(ref Token);
			}
		}
	}
}
