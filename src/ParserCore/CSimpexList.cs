/*
 * Drives parsing of a whole program. Starting from the first token, each line that begins with an
 * identifier, range, array or keyword is parsed as a CSimpexLine and kept in order until end of
 * file. WaveformParse enters the same loop.
 */
using System;
using System.Collections.Generic;


namespace DalnoRel.Service.Parser.ParserCore
{
	public class CSimpexList : CParseObject
	{
		// uses classes: 
		//		CSimpexLine();

		List<CSimpexLine>	m_ExpLines = new List<CSimpexLine>();

		public CSimpexList()
		{
		}

		public void WaveformParse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token
			)
		{
			Parse(Executor, Parser, ref Token);
		}

		public override void Parse(
			CExecutor Executor,
			CExpressionParser Parser,
			ref CToken Token)
		{
			// Parse reads the first token itself, so callers pass a token that has not yet been
			// read.
			Parser.GetNextToken(ref Token);
			do
			{
				if ((Token.TokenClass == CToken.ETokenClass.Ident) || (Token.TokenClass == CToken.ETokenClass.Range) || (Token.TokenClass == CToken.ETokenClass.Array))
				{
				 CSimpexLine SimpexLine = new CSimpexLine();
				 SimpexLine.Parse(Executor, Parser, ref Token);
				 m_ExpLines.Add(SimpexLine);
			}
				else if(Token.TokenClass == CToken.ETokenClass.Keyword)
				{
					CSimpexLine SimpexLine = new CSimpexLine();
					SimpexLine.Parse(Executor, Parser, ref Token);
					m_ExpLines.Add(SimpexLine);
				}
				else if (Parser.LineNumber == 0)
				{
					Parser.Error("No input lines");
				}
				else
				{
					// Otherwise the bad line is reported and skipped, and the next token is read.
					Parser.ErrorAndSkipLine("Expected identifier or function name");
					Parser.ErrorAndSkipLine(CBaseParser.ErrorCodeEnum.ExpectedFunctionName);
					Parser.GetNextToken(ref Token);
				}
			} while (Token.TokenClass != CToken.ETokenClass.EOF);
		}
	}
}
