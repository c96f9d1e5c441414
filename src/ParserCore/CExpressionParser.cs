/*
 * Tokenizes an in-memory list of text lines on top of the base parser. The constructor registers
 * the function names as keywords and the operator table as symbol combinations, and it asks for
 * end-of-line tokens. ReadNextLine hands the base one line per call, and GetNextToken filters
 * comment tokens out of the stream. A comment starts with an apostrophe or a double slash and runs
 * to the end of the line. Coded errors go to the base and are also stored with the read position;
 * the ErrorAndSkipLine variants then move on to the next line.
 */
using System;
using System.Collections.Generic;

namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// This class is used to define a specific CParser for CExpressParser
    /// </summary>
    public class CExpressionParser : CBaseParser
    {
        /// <summary>
        /// The caller's list is held by reference, so lines the caller adds later are still reached
        /// by ReadNextLine.
        /// </summary>
        private List<string> m_Input;
        private List<string> m_Output;
        /// <summary>
        /// Class of the last token handed out. It starts as EOL, so a comment on the very first
        /// line is treated like a comment-only line.
        /// </summary>
        private CToken.ETokenClass m_LastTokenClass = CToken.ETokenClass.EOL;
        /// <summary>
        /// Operator spellings paired with their token types, cast to int because AddCombinations
        /// takes int values. One-character and two-character forms share prefixes, for example "!"
        /// and "!=", "=" and "==", and "&lt;" and "&lt;=".
        /// </summary>
        private KeyValuePair<string, int>[] COMBINATIONS = new KeyValuePair<string, int>[]
        {
            new KeyValuePair<string,int>("+", (int)CSimpexToken.ETokenType.Plus),
            new KeyValuePair<string,int>("-", (int)CSimpexToken.ETokenType.Minus),
            new KeyValuePair<string,int>("*", (int)CSimpexToken.ETokenType.Multiplay),
            new KeyValuePair<string,int>("/", (int)CSimpexToken.ETokenType.Divide),
            new KeyValuePair<string,int>("^", (int)CSimpexToken.ETokenType.Power),
            new KeyValuePair<string,int>("%", (int)CSimpexToken.ETokenType.Modulo),
            new KeyValuePair<string,int>("=", (int)CSimpexToken.ETokenType.Equals),
            new KeyValuePair<string,int>("(", (int)CSimpexToken.ETokenType.OpenBracket),
            new KeyValuePair<string,int>(")", (int)CSimpexToken.ETokenType.CloseBracket),
            new KeyValuePair<string,int>("?", (int)CSimpexToken.ETokenType.QuestionMark),
            new KeyValuePair<string,int>(":", (int)CSimpexToken.ETokenType.Colon),
            new KeyValuePair<string,int>(",", (int)CSimpexToken.ETokenType.Comma),
            new KeyValuePair<string,int>("!", (int)CSimpexToken.ETokenType.NotOperator),
            new KeyValuePair<string,int>("<", (int)CSimpexToken.ETokenType.IsLessAs),
            new KeyValuePair<string,int>(">", (int)CSimpexToken.ETokenType.IsBiggerAs),
            new KeyValuePair<string,int>("<=", (int)CSimpexToken.ETokenType.IsLessOrEqualAs),
            new KeyValuePair<string,int>(">=", (int)CSimpexToken.ETokenType.IsBiggerOrEqualAs),
            new KeyValuePair<string,int>("==", (int)CSimpexToken.ETokenType.IsEqual),
            new KeyValuePair<string,int>("!=", (int)CSimpexToken.ETokenType.IsNotEqual),
        };

        public CExpressionParser(List<string> Input, List<string> Output) : base()
        {
            m_Input = Input;
            m_Output = Output;

            // The function names from CFunctionNode are registered as keywords before the operator
            // combinations are added.
            ArraySegment<KeyValuePair<string, int>> functionArraySegment = CFunctionNode.Functions;
            AddKeywords(functionArraySegment);

            ArraySegment<KeyValuePair<string, int>> combinations = new ArraySegment<KeyValuePair<string, int>>(COMBINATIONS);
            AddCombinations(combinations);

            // Line ends are returned as tokens so that a line break can end a statement;
            // GetNextToken also needs them to tell comment-only lines from trailing comments.
            SetState(CBaseParser.ESTATE.ReturnEolToken, true);
        }
        public void AddText(string text)
        {

        }

        /// <summary>
        /// A single '/' is not a comment and stays the divide operator. When moving is requested,
        /// the read position skips the marker: 1 character for an apostrophe, 2 for a double slash.
        /// </summary>
        protected override bool IsCommentStartFound(bool bMoveReadPosition)
        {
            char curChar = GetCurrentChar();
            bool ret = false;

            if (curChar == '\'')
            {
                ret = true;
                if (bMoveReadPosition == true)
                {
                    m_nReadPos++;
                }
            }
            else if ((curChar == '/') && (LookAtNextChar() == '/'))
            {
                ret = true;
                if (bMoveReadPosition == true)
                {
                    m_nReadPos += 2;
                }
            }

            return (ret);
        }

        /// <summary>
        /// The end-of-line test is taken first. The read position then jumps to the last character
        /// of the line, so the rest of the comment is consumed in one step.
        /// </summary>
        protected override bool IsCommentEndFound(bool bMoveReadPosition)
        {
            bool IsEOL = this.IsEndOfCurrentLine();
            if (bMoveReadPosition == true)
            {
                m_nReadPos = m_sCurrLine.Length - 1;
            }
            return (IsEOL);
        }

        /// <summary>
        /// Picks the entry at index m_nLineNumber by walking the whole list, then advances the line
        /// counter and rewinds the read position to 0. Once LineNumber reaches the list's count, it
        /// returns false and leaves the current line as it was.
        /// </summary>
        protected override bool ReadNextLine()
        {
            bool bRet = false;
            int nLine = 0;
            if (LineNumber < m_Input.Count)
            {
                foreach (string s in m_Input)
                {
                    if (m_nLineNumber == nLine)
                    {
                        m_sCurrLine = s;
                    }
                    nLine++;
                }
                m_nLineNumber++;
                m_nReadPos = 0;
                bRet = true;
            }

            return (bRet);
        }

        /// <summary>
        /// Comment tokens are skipped. A comment-only line also takes the line ends that follow
        /// it, so it yields no tokens; after a comment behind a statement the line end stays, so
        /// that it still ends the statement.
        /// </summary>
        public override bool GetNextToken(ref CToken Token)
        {
            bool bOK = false;
            bOK = base.GetNextToken(ref Token);
            while ((bOK == true) && (Token.TokenClass == CToken.ETokenClass.Comment))
            {
                bOK = base.GetNextToken(ref Token);
                // Example with the lines "a=1", "' note" and "b=2": the EOL after "1" is returned
                // first, then the comment is dropped. The comment line's own EOL is then skipped
                // because the last token handed out was EOL, so "b" comes next.
                while ((bOK == true) && (Token.TokenClass == CToken.ETokenClass.EOL) && (m_LastTokenClass == CToken.ETokenClass.EOL))
                {
                    bOK = base.GetNextToken(ref Token);
                }
            }
            // The class is recorded only after filtering, so only tokens actually returned to the
            // caller decide the next skip.
            m_LastTokenClass = Token.TokenClass;
            return (bOK);
        }

        public void InforceGotoEndOfLine(ref CToken Token)
        {
            base.InforceGotoEndOfLine(ref Token);
        }

        public override void Error(string Text)
        {
            base.Error(Text);

            // sDone is the current line cut at its first '\0', and sRest is the same line cut at
            // the read position, which is the part already parsed. Example: for "a=1+*2" with
            // ReadPos 4, sRest is "a=1+".
            System.Text.StringBuilder sDone = new System.Text.StringBuilder(this.CurrentLine);
            System.Text.StringBuilder sRest = new System.Text.StringBuilder(this.CurrentLine);
            int nEndOfLine = this.CurrentLine.IndexOf('\0');
            if (nEndOfLine >= 0)
            {
                sDone.Remove(nEndOfLine, sDone.Length - nEndOfLine);
            }
            sRest.Remove(this.ReadPos, sRest.Length - this.ReadPos);
            string sError = "At line " + this.LineNumber.ToString() + " before position " + this.ReadPos.ToString() +
                "\r\n'" + sDone + "'" +
                "\r\nerror was found: " + Text +
                "\r\nSuccesfully parsed up to\r\n'" + sRest + "'\r\n";
        }

        public override void Error(CBaseParser.ErrorCodeEnum errorEnum)
        {
            base.Error(errorEnum);
            // Besides the base report, the error code is kept as an item together with the read
            // position at the time of the error.
            AddError(new CErrorItem(errorEnum, ReadPos));
        }

        public override void Error(CBaseParser.ErrorCodeEnum errorEnum, string variable)
        {
            base.Error(errorEnum);
            AddError(new CErrorItem(errorEnum, ReadPos, variable));
        }

        /// <summary>
        /// Reports the error, then drops the rest of the line by loading the next one. The result
        /// of ReadNextLine is not checked, so at the end of input the current line stays as it is.
        /// </summary>
        public void ErrorAndSkipLine(string Text)
        {
            Error(Text);
            ReadNextLine();
        }
        public void ErrorAndSkipLine(ErrorCodeEnum errorEnum)
        {
            Error(errorEnum);
            ReadNextLine();
        }
        public void ErrorAndSkipLine(ErrorCodeEnum errorEnum, string variable)
        {
            Error(errorEnum, variable);
            ReadNextLine();
        }
    }
}
