/*
 * A line-by-line tokenizer base class. Subclasses supply lines through ReadNextLine, which
 * replaces m_sCurrLine. Every scanning helper reads and advances the shared cursor m_nReadPos over
 * that line. GetNextToken skips delimiters, pulls further lines when the current one is used up,
 * and then tries an identifier, a number and a single symbol in that order. Text is classified
 * through the keyword and combination tables filled by AddKeywords and AddCombinations, and ESTATE
 * flags set through SetState change what is emitted. Grammar errors collect as CErrorItem objects
 * through AddError, while the Error overloads here only count calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DalnoRel.Service.Parser.TriggerParser
{
    public abstract class TGBaseParser
    {
        /// <summary>
        /// Pairs an error code with a position and, for the name-related codes, the offending
        /// variable text; GetErrorString turns the code into a message.
        /// </summary>
        public class CErrorItem
        {
            protected ErrorCodeEnum mErrorEnum;

            /// <summary>
            /// Left null by the two-argument constructor.
            /// </summary>
            protected string mVariable;

            protected int mErrorPosition;

            public ErrorCodeEnum ErrorEnum
            {
                get
                {
                    return mErrorEnum;
                }
            }

            public CErrorItem(ErrorCodeEnum errorEnum, int errorPosition)
            {
                this.mErrorEnum = errorEnum;
                this.mErrorPosition = errorPosition;
            }

            public CErrorItem(ErrorCodeEnum errorEnum, int errorPosition, string variable)
            {
                this.mErrorEnum = errorEnum;
                this.mErrorPosition = errorPosition;
                this.mVariable = variable;
            }

            /// <summary>
            /// Returns null for NoError and for any code without a case. Three messages quote
            /// mVariable; when it is null the quotes enclose nothing, since C# string concatenation
            /// treats null as empty.
            /// </summary>
            public string GetErrorString(string recommendString)
            {
                string result = null;
                switch (mErrorEnum)
                {
                    case ErrorCodeEnum.MissingCloseParenthesis:
                        {
                            result = "Missing close parenthesis";
                            break;
                        }
                    case ErrorCodeEnum.MissingOpenParenthesis:
                        {
                            result = "Missing open parenthesis";
                            break;
                        }
                    case ErrorCodeEnum.MissingOperator:
                        {
                            result = "Missing operator";
                            break;
                        }
                    case ErrorCodeEnum.MissingParameter:
                        {
                            result = "Missing the parameter in function";
                            break;
                        }
                    case ErrorCodeEnum.NotDefinedVariable:
                        {
                            result = "\"" + mVariable + "\" is not selected ";
                            break;
                        }
                    case ErrorCodeEnum.ExpectedNumberOrFunction:
                        {
                            result = "Expected the number or function";
                            break;
                        }
                    case ErrorCodeEnum.ExpectedFunctionName:
                        {
                            result = "Expected the correct function";
                            break;
                        }
                    case ErrorCodeEnum.UnknownSymbol:
                        {
                            result = "\"" + mVariable + "\" is unknown symbol, use correct symbol instead of ";
                            break;
                        }
                    case ErrorCodeEnum.InvalidNumner:
                        {
                            result = "Invalid number";
                            break;
                        }
                    case ErrorCodeEnum.AlreadyDefinedVariable:
                        {
                            result = "\"" + mVariable + "\" is already defined, use another variable instead of ";
                            break;
                        }
                    case ErrorCodeEnum.AlreadyDefinedY:
                        {
                            result = "\"y\" is a reserved variable, using other variable";
                            break;
                        }
                }

                return result;
            }

            public int GetErrorPosition()
            {
                return mErrorPosition;
            }
        }

        /// <summary>
        /// GetErrorEnum returns NoError when no CErrorItem has been added.
        /// </summary>
        public enum ErrorCodeEnum
        {
            NoError,
            MissingCloseParenthesis,
            MissingOpenParenthesis,
            MissingOperator,
            MissingParameter,
            NotDefinedVariable,
            ExpectedNumberOrFunction,
            ExpectedFunctionName,
            UnknownSymbol,
            InvalidNumner,
            AlreadyDefinedVariable,
            AlreadyDefinedY
        };

        /// <summary>
        /// Incremented by each of the three Error overloads.
        /// </summary>
        private int m_nErrorCount;

        /// <summary>
        /// Bit values combined in m_State. With ReturnEolToken set, GetNextToken emits an EOL token
        /// at the start of each line after the first.
        /// </summary>
        [Flags]
        public enum ESTATE
        {
            NumbersPriority = 1,
            ReturnEolToken = 2
        }

        /// <summary>
        /// Returned by the character accessors when the cursor is past the line end, and treated as
        /// a delimiter by IsDelimiter.
        /// </summary>
        public const char NULL_CHAR = '\0';

        /// <summary>
        /// Maps identifier text to a token type; a hit in OnIdentFound turns an Ident into an
        /// InputSignalName. Lookups use the default case-sensitive comparer.
        /// </summary>
        private Dictionary<string, int> m_Keywords = new Dictionary<string, int>();

        /// <summary>
        /// Used in two ways: OnOperatorFound matches a whole identifier against the keys, and
        /// OnSymbolFound and AddToken match keys against the text at the cursor.
        /// </summary>
        private Dictionary<string, int> m_Combinations = new Dictionary<string, int>();

        /// <summary>
        /// m_nReadPos may equal the line length, which IsEndOfCurrentLine treats as the line being
        /// used up.
        /// </summary>
        protected string m_sCurrLine = "";
        protected long m_nLineNumber = 0;
        private int m_State = 0;
        protected int m_nReadPos = 0;

        /// <summary>
        /// A false return is what GetNextToken turns into the EOF token.
        /// </summary>
        protected abstract bool ReadNextLine();

        /// <summary>
        /// GetNextToken calls this first, so a keyword match wins over an operator match for the
        /// same text.
        /// </summary>
        protected virtual void OnIdentFound(ref TGToken Token)
        {
            if (m_Keywords.ContainsKey(Token.Value))
            {
                Token.TokenClass = TGToken.ETokenClass.InputSignalName;
                Token.TokenType = m_Keywords[Token.Value];
            }
        }

        /// <summary>
        /// Matches only the whole identifier text, so an identifier that merely starts with an
        /// operator key stays an Ident.
        /// </summary>
        protected virtual void OnOperatorFound(ref TGToken Token)
        {
            if (m_Combinations.ContainsKey(Token.Value))
            {
                Token.TokenClass = TGToken.ETokenClass.Operator;
                Token.TokenType = m_Combinations[Token.Value];
            }
        }

        /// <summary>
        /// GetNextToken sets the Number class before calling this, so from there the guard always
        /// passes and every number gets the same detail type.
        /// </summary>
        protected virtual void OnNumberFound(ref TGToken Token)
        {
            if (Token.TokenClass == TGToken.ETokenClass.Number)
            {
                Token.TokenType = (int)TGToken.DetailTokenType.Number;
            }
        }
        
        /// <summary>
        /// Only assigns the Array detail type when the token already carries the Array class.
        /// </summary>
        protected virtual void OnArrayFound(ref TGToken Token)
        {
            if (Token.TokenClass == TGToken.ETokenClass.Array)
            {
                Token.TokenType = (int)TGToken.DetailTokenType.Array;
            }
        }
        protected virtual void OnCommentFound(ref TGToken Token)
        {

        }

        /// <summary>
        /// Takes the first key, in dictionary enumeration order, whose text starts exactly at the
        /// cursor. If one key is a prefix of another, which of them wins depends on that order. If
        /// no key matches, the token stays a plain Symbol.
        /// </summary>
        protected virtual void OnSymbolFound(ref TGToken Token, char ch)
        {
            foreach (KeyValuePair<string, int> keyValue in m_Combinations)
            {
                if (IsCombination(keyValue.Key))
                {
                    Token.TokenClass = TGToken.ETokenClass.Combination;
                    Token.TokenType = keyValue.Value;
                    // Moves one short of the key's end because GetNextToken steps one more after
                    // this returns. For "<=" starting at 3, the cursor goes to 4 and then to 5.
                    m_nReadPos += keyValue.Key.Length - 1;
                    return;
                }
            }
        }

        public char GetCurrentChar()
        {
            char ch = NULL_CHAR;
            if (m_nReadPos < m_sCurrLine.Length)
            {
                ch = m_sCurrLine[m_nReadPos];
            }
            return ch;
        }

        /// <summary>
        /// Returns NULL_CHAR when the cursor is on the last character or beyond.
        /// </summary>
        public char LookAtNextChar()
        {
            char ch = NULL_CHAR;
            if (m_nReadPos < (m_sCurrLine.Length - 1))
            {
                ch = m_sCurrLine[m_nReadPos + 1];
            }

            return ch;
        }

        /// <summary>
        /// When the line is exhausted it pulls the next line. This assumes ReadNextLine resets
        /// m_nReadPos to 0; an empty line gives NULL_CHAR. bCharNotEscaped is always true here.
        /// </summary>
        public virtual char GetNextChar(out bool bCharNotEscaped)
        {
            char ch = NULL_CHAR;

            bCharNotEscaped = true;
            if (m_nReadPos < m_sCurrLine.Length)
            {
                ch = m_sCurrLine[m_nReadPos];
                m_nReadPos++;
            }
            else if (ReadNextLine() && m_nReadPos < m_sCurrLine.Length)
            {
                ch = m_sCurrLine[m_nReadPos];
                m_nReadPos++;
            }
            return ch;
        }

        public bool IsCombination(string sTestString)
        {
            int nPosition = -1;

            try
            {
                // The search is limited to sTestString.Length characters from the cursor, so only
                // a match starting exactly there can pass. When the key would run past the line
                // end, IndexOf throws ArgumentOutOfRangeException, which is swallowed, leaving -1
                // and a false result. For example, "a<" with the cursor at 1 and the key "<=": 1 +
                // 2 exceeds the length of 2.
                nPosition = m_sCurrLine.IndexOf(sTestString, m_nReadPos, sTestString.Length);
            }
            catch (Exception)
            {
            }

            return ((nPosition == m_nReadPos) && (m_sCurrLine.Length > 0));
        }

        /// <summary>
        /// Compares only the key's first character with ch and does not look at the cursor. The
        /// keys are never empty because AddCombinations skips empty ones.
        /// </summary>
        public bool IsCombination(string sTestString, char ch)
        {
            bool result = false;
            if (sTestString[0] == ch)
            {
                result = true;
            }

            return (result) && (m_sCurrLine.Length > 0);
        }

        /// <summary>
        /// Skips tabs, newlines, spaces and NULL characters only, so a carriage return is not
        /// skipped and is later read as a symbol.
        /// </summary>
        public void RemoveBeginDelimiter()
        {
            if (m_sCurrLine != null && m_sCurrLine.Length > 0)
            {
                while ((!IsEndOfCurrentLine()) && IsDelimiter(m_sCurrLine[m_nReadPos]))
                {
                    ++m_nReadPos;
                }
            }
        }

        /// <summary>
        /// Continuation step for GetComment on each further line of a multi-line comment. It
        /// appends the scanned text to Ident and returns true only when the end marker is found on
        /// this line. With the base-class IsCommentEndFound, which always returns true, it succeeds
        /// at once.
        /// </summary>
        protected bool ReadDownToEndOfComment(ref string Ident)
        {
            bool result = false;
            int nStartPos = m_nReadPos;

            if (IsCommentEndFound(false))
            {
                result = true;
            }
            else
            {
                while ((!IsCommentEndFound(false) && (!IsEndOfCurrentLine())))
                {
                    ++m_nReadPos;
                }

                // Reaching the line end without a marker returns false, so GetComment reads
                // another line and calls this again.
                if (!IsEndOfCurrentLine())
                {
                    result = true;
                }
            }

            // Also when the line starts with the end marker, so that the marker is stepped over.
            if (nStartPos != m_nReadPos || result)
            {
                Ident += Copy(nStartPos, m_nReadPos);
                IsCommentEndFound(true);// Check for EndOfCommnet
            }
            return result;
        }


        /// <summary>
        /// Copies the characters from nStartPos up to an end value that is clamped to Length-1 and
        /// then raised to at least m_nReadPos, so callers get text ending at the cursor. For "abc"
        /// with the cursor at 3, Copy(0,3) clamps the end to 2 and raises it back to 3, giving
        /// "abc". If nStartPos is at or past the line length, the result is empty.
        /// </summary>
        protected string Copy(int nStartPos, int nEndPos)
        {
            int nStart = nStartPos;
            int nEnd = nEndPos;
            string sResult = "";

            if (nStart < 0)
            {
                nStart = 0;
            }

            if (nStart < m_sCurrLine.Length)
            {
                if (nEnd >= m_sCurrLine.Length)
                {
                    nEnd = m_sCurrLine.Length - 1;
                }
                if (nEnd < 0)
                {
                    nEnd = 0;
                }
                if (nEnd < m_nReadPos)
                {
                    nEnd = m_nReadPos;
                }
                for (int nPos = nStart; nPos < nEnd; nPos++)
                {                    
                    sResult += m_sCurrLine[nPos];
                }
            }
            return sResult;
        }

        protected virtual bool IsDelimiter(char ch)
        {
            return (((ch == '\t') || (ch == '\n') || (ch == ' ')) || (ch == NULL_CHAR));
        }

        protected virtual bool IsAlfa(char ch)
        {
            return Char.IsLetter(ch);
        }

        protected virtual bool IsAlfaNum(char ch)
        {
            return Char.IsLetterOrDigit(ch);
        }

        protected virtual bool IsIdentStart(char ch)
        {
            return IsAlfa(ch);
        }

        /// <summary>
        /// Letters, digits, '-' and '+' continue an identifier, but '_' does not. As a result "x+y"
        /// with no spaces scans as the single identifier "x+y".
        /// </summary>
        protected virtual bool IsIdentNext(char ch)
        {
            return IsAlfa(ch) || Char.IsDigit(ch) || (ch == '-') || (ch == '+');
        }

        /// <summary>
        /// Like IsIdentNext but accepts '_' and '$' instead of '-' and '+'; GetRange uses it.
        /// </summary>
        protected virtual bool IsRangeNext(char ch)
        {
            return IsAlfa(ch) || Char.IsDigit(ch) || (ch == '_') || IsDalla(ch);
        }

        /// <summary>
        /// Accepts '_' and '@'; GetArray relies on a trailing '@'.
        /// </summary>
        protected virtual bool IsArrayNext(char ch)
        {
            return IsAlfa(ch) || Char.IsDigit(ch) || (ch == '_') || IsAt(ch);
        }
        protected virtual bool IsEqualNext(char ch)
        {
            return (ch == '=');
        }

        protected virtual bool IsDalla(char ch)
        {
            return (ch == '$');
        }

        protected virtual bool IsAt(char ch)
        {
            return (ch == '@');
        }

        /// <summary>
        /// A leading '.' starts a number, so ".5" and even a bare "." scan as Number tokens.
        /// </summary>
        protected virtual bool IsNumberStart(char ch)
        {
            return Char.IsDigit(ch) || (ch == '.');
        }

        protected virtual bool IsNumberNext(char ch)
        {
            return Char.IsDigit(ch);
        }

        protected virtual bool IsDotNext(char ch)
        {
            return (ch == '.');
        }

        /// <summary>
        /// Only uppercase 'E' and '-' count, so "1E-3" is one number while "1e5" splits into "1"
        /// and the identifier "e5". Because '-' is accepted anywhere after the first character,
        /// "3-2" also scans as a single number.
        /// </summary>
        protected virtual bool IsScientific(char ch)
        {
            return (ch == 'E') || (ch == '-');
        }

        protected virtual bool IsHexDigit(char ch)
        {
            return Char.IsDigit(ch) || (Char.ToLower(ch) == 'a') || (Char.ToLower(ch) == 'b') ||
                (Char.ToLower(ch) == 'c') || (Char.ToLower(ch) == 'd') || (Char.ToLower(ch) == 'e') ||
                (Char.ToLower(ch) == 'f');
        }
        /// <summary>
        /// In this class both comment hooks report a marker at any position and ignore
        /// bMoveReadPosition. GetComment and ReadDownToEndOfComment therefore match immediately
        /// unless these are overridden.
        /// </summary>
        protected virtual bool IsCommentStartFound(bool bMoveReadPosition)
        {
            return true;
        }

        protected virtual bool IsCommentEndFound(bool bMoveReadPosition)
        {
            return true;
        }

        /// <summary>
        /// A null line counts as already ended.
        /// </summary>
        protected bool IsEndOfCurrentLine()
        {
            bool bResult = true;

            if (m_sCurrLine != null)
            {
                bResult = m_nReadPos >= m_sCurrLine.Length;
            }
            return bResult;
        }

        /// <summary>
        /// Succeeds only when a letter is followed by range characters, the last scanned character
        /// is '$', and the next character is '='. For "ab$=" the scan stops at '=' (position 3),
        /// position 2 holds '$', so Ident becomes "ab$" and the cursor is left on '='. In every
        /// other case the cursor is restored.
        /// </summary>
        protected virtual bool GetRange(ref string Ident)
        {
            bool bResult = false;
            int nStartPos = m_nReadPos;
            int nSaveStartPos = m_nReadPos;

            if (m_sCurrLine != null)
            {
                // Expects the cursor to be inside the line, since the indexer is used without a
                // bounds check.
                if (IsIdentStart(m_sCurrLine[m_nReadPos]))
                {
                    m_nReadPos++;
                    // A single letter at the very end of the line fails here and the cursor is
                    // restored at 479.
                    if (m_nReadPos < m_sCurrLine.Length)
                    {
                        while (!IsEndOfCurrentLine() && IsRangeNext(m_sCurrLine[m_nReadPos]))
                        {
                            ++m_nReadPos;
                        }

                        int nSaveReadPos = m_nReadPos - 1;
                        // if <ident> then '$' found as a range
                        if (!IsEndOfCurrentLine() && IsEqualNext(m_sCurrLine[m_nReadPos]) && m_nReadPos > 0 && IsDalla(m_sCurrLine[nSaveReadPos]))
                        {
                            bResult = true;
                        }
                        else
                        {
                            m_nReadPos = nSaveStartPos;
                        }
                    }
                }
                
            }
            if ((bResult) && (nStartPos != m_nReadPos))
            {
                Ident = Copy(nStartPos, m_nReadPos);
            }
            else
            {
                m_nReadPos = nSaveStartPos;
            }
            return bResult;
        } //getRange

        /// <summary>
        /// Same scan as GetRange but with array characters. It requires the last scanned character
        /// to be '@' and no '=' after it, so "buf@ " gives "buf@".
        /// </summary>
        protected virtual bool GetArray(ref string Ident)
        {
            bool bResult = false;
            int nStartPos = m_nReadPos;
            int nSaveStartPos = m_nReadPos;

            if (m_sCurrLine != null)
            {
                if (IsIdentStart(m_sCurrLine[m_nReadPos]))
                {
                    m_nReadPos++;
                    if (m_nReadPos < m_sCurrLine.Length)
                    {
                        while (!IsEndOfCurrentLine() && IsArrayNext(m_sCurrLine[m_nReadPos]))
                        {
                            ++m_nReadPos;
                        }

                        int nSaveReadPos = m_nReadPos - 1;
                        //if <ident> then '@' found as a array
                        if (m_nReadPos > 0 && IsAt(m_sCurrLine[nSaveReadPos]))
                        {
                            bResult = true;
                        }
                        else
                        {
                            m_nReadPos = nSaveStartPos;
                        }
                    }
                }

            }
            if ((bResult) && (nStartPos != m_nReadPos))
            {
                Ident = Copy(nStartPos, m_nReadPos);
            }
            else
            {
                m_nReadPos = nSaveStartPos;
            }
            return bResult;
        }

        /// <summary>
        /// Succeeds only on a letter, then consumes IsIdentNext characters. On failure the cursor
        /// does not move and Ident keeps its old value, which lets GetNextToken pass the same Ident
        /// on to GetNumber.
        /// </summary>
        protected virtual bool GetIdent(ref string Ident)
        {
            bool bResult = true;
            int nStartPos = m_nReadPos;

            if ((m_sCurrLine != null) && (m_nReadPos < m_sCurrLine.Length) && IsIdentStart(m_sCurrLine[m_nReadPos]))
            {
                ++m_nReadPos;

                if (m_nReadPos < m_sCurrLine.Length)
                {
                    while (!IsEndOfCurrentLine() && IsIdentNext(m_sCurrLine[m_nReadPos]))
                    {
                        ++m_nReadPos;
                    }
                }
            }
            else
            {
                bResult = false;
            }
            if (nStartPos != m_nReadPos)
            {
                Ident = Copy(nStartPos, m_nReadPos);
            }
            return bResult;
        }

        /// <summary>
        /// After a start marker, this scans the current line for the end marker. If the line runs
        /// out first, later lines are pulled with ReadNextLine and appended, each joined with '\n',
        /// until ReadDownToEndOfComment finds the end. If input runs out before that, the result is
        /// false.
        /// </summary>
        protected virtual bool GetComment(ref string Ident)
        {
            bool bResult = false;
            bool bEnd = false;
            int nStartPos = m_nReadPos;

            if (IsCommentStartFound(true))
            {
                nStartPos = m_nReadPos;
                while (!IsCommentEndFound(false) && !IsEndOfCurrentLine())
                {
                    ++m_nReadPos;
                }

                // bEnd marks a comment that spills past this line.
                bEnd = IsEndOfCurrentLine() && !IsCommentEndFound(false);
                if (bEnd)
                {
                    Ident = Copy(nStartPos, m_nReadPos);
                    Ident += '\n';
                    bResult = ReadNextLine();
                    while (bResult && !ReadDownToEndOfComment(ref Ident))
                    {
                        bResult = ReadNextLine();
                        if (bResult)
                        {
                            Ident += '\n';
                        }
                    }
                }
            }
            // The single-line case copies the text, consumes the end marker and steps one more
            // character. An empty comment leaves the cursor unmoved, so nothing is copied and the
            // result stays false.
            if (!bEnd && (nStartPos != m_nReadPos))
            {
                Ident = Copy(nStartPos, m_nReadPos);
                bResult = IsCommentEndFound(true);
                ++m_nReadPos;
            }
            return bResult;
        }

        /// <summary>
        /// Takes a number start and then digits, dots and IsScientific characters with no further
        /// checks, so "1.2.3" and "12.5E-3" are each taken whole as the token text.
        /// </summary>
        protected virtual bool GetNumber(ref string Ident)
        {
            bool bResult = true;
            int nStartPos = m_nReadPos;

            if (m_nReadPos < m_sCurrLine.Length && IsNumberStart(m_sCurrLine[m_nReadPos]))
            {
                ++m_nReadPos;
                while (!IsEndOfCurrentLine() && (IsNumberNext(m_sCurrLine[m_nReadPos]) || IsDotNext(m_sCurrLine[m_nReadPos]) || IsScientific(m_sCurrLine[m_nReadPos])))
                {
                    ++m_nReadPos;
                }
            }
            else
            {
                bResult = false;
            }
            if (nStartPos != m_nReadPos)
            {
                Ident = Copy(nStartPos, m_nReadPos);
            }
            return bResult;
        }
        /// <summary>
        /// Reads entries through Array and Offset, skipping empty keys. A duplicate key makes
        /// Dictionary.Add throw ArgumentException, and the entries added before it remain.
        /// </summary>
        public void AddKeywords(ArraySegment<KeyValuePair<string, int>> Keywords)
        {
            for (int i = 0; i < Keywords.Count; i++)
            {
                KeyValuePair<string, int> KeyValue = Keywords.Array[Keywords.Offset + i];
                if (KeyValue.Key.Length > 0)
                {
                    m_Keywords.Add(KeyValue.Key, KeyValue.Value);
                }
            }
        }

        /// <summary>
        /// Same rules as AddKeywords: empty keys are skipped and a duplicate key throws after the
        /// earlier entries are stored.
        /// </summary>
        public void AddCombinations(ArraySegment<KeyValuePair<string, int>> Combinations)
        {
            for (int i = 0; i < Combinations.Count; i++)
            {
                KeyValuePair<string, int> KeyValue = Combinations.Array[Combinations.Offset + i];
                if (KeyValue.Key.Length > 0)
                {
                    m_Combinations.Add(KeyValue.Key, KeyValue.Value);
                }
            }
        }

        public void SetState(ESTATE eState, bool bSet)
        {
            if (bSet)
            {
                m_State |= (int)eState;
            }
            else
            {
                m_State &= ~(int)eState;
            }
        }

        /// <summary>
        /// For a combined flag value, this is true only when every bit in it is set.
        /// </summary>
        public bool IsState(ESTATE eState)
        {
            return ((m_State & (int)eState) == (int)eState);
        }

        /// <summary>
        /// GetNextToken calls this whenever ReadNextLine reports no more input.
        /// </summary>
        protected virtual void EndOfParsingReport()
        {
        }

        /// <summary>
        /// None of the Error overloads adds anything to mGrammerErrors; entries get there only
        /// through AddError.
        /// </summary>
        public virtual void Error(string Text)
        {
            ++m_nErrorCount;
        }

        public virtual void Error(ErrorCodeEnum errorEnum)
        {
            ++m_nErrorCount;
        }

        public virtual void Error(ErrorCodeEnum errorEnum, string variable)
        {
            ++m_nErrorCount;
        }

        List<CErrorItem> mGrammerErrors = new List<CErrorItem>();

        public void AddError(CErrorItem errorItem)
        {
            mGrammerErrors.Add(errorItem);
        }

        /// <summary>
        /// Returns the stored list itself, so ClearError and later AddError calls are visible
        /// through it.
        /// </summary>
        public List<CErrorItem> GetError()
        {
            return mGrammerErrors;
        }

        /// <summary>
        /// Reports the most recently added error.
        /// </summary>
        public ErrorCodeEnum GetErrorEnum()
        {
            if (mGrammerErrors.Count == 0)
            {
                return ErrorCodeEnum.NoError;
            }
            else
            {
                return mGrammerErrors[mGrammerErrors.Count - 1].ErrorEnum;
            }
        }

        public void ClearError()
        {
            mGrammerErrors.Clear();

        }

        /// <summary>
        /// The order of attempts decides the class: letters always become identifiers, then digits
        /// or '.' become numbers, and anything else becomes a one-character symbol that
        /// OnSymbolFound may widen to a combination. Returns false only at end of input.
        /// </summary>
        public virtual bool GetNextToken(ref TGToken Token)
        {
            bool bResult = true;
            string Ident = "";

            // Resetting to None lets the check below tell whether an EOL token was already
            // produced for this call.
            Token.SetTokenClass(TGToken.ETokenClass.None);
            RemoveBeginDelimiter();
            if (IsEndOfCurrentLine())
            {
                // Keeps pulling lines while they are empty or hold only delimiters.
                do
                {
                    bResult = ReadNextLine();
                    if (bResult)
                    {
                        RemoveBeginDelimiter();
                        // This emits EOL even for a blank line, and the line's content is returned
                        // by later calls. The line-number test relies on m_nLineNumber as the
                        // ReadNextLine implementation keeps it.
                        if (m_nLineNumber > 1 && IsState(ESTATE.ReturnEolToken))
                        {
                            Token.SetTokenClass(TGToken.ETokenClass.EOL);
                            break;
                        }
                    }
                } while (bResult && IsEndOfCurrentLine());
                // Both the class and the detail type are set so that callers testing either one
                // see EOF.
                if (!bResult)
                {
                    Token.TokenClass = TGToken.ETokenClass.EOF;
                    Token.TokenType = (int)TGToken.DetailTokenType.EOF;
                    EndOfParsingReport();
                }
            }

            if (bResult && Token.TokenClass == TGToken.ETokenClass.None)
            {
                if (GetIdent(ref Ident))
                {
                    Token.TokenClass = TGToken.ETokenClass.Ident;
                    Token.Value = Ident;
                    OnIdentFound(ref Token);
                    // Operator lookup runs only when no keyword matched.
                    if (Token.TokenClass == TGToken.ETokenClass.Ident)
                    {
                        OnOperatorFound(ref Token);
                    }
                }
                else if (GetNumber(ref Ident))
                {
                    Token.TokenClass = TGToken.ETokenClass.Number;
                    Token.Value = Ident;
                    OnNumberFound(ref Token);
                }
                else if (!IsEndOfCurrentLine() && m_sCurrLine.Length >= 1)
                {
                    char ch = m_sCurrLine[m_nReadPos];
                    Token.TokenClass = TGToken.ETokenClass.Symbol;                    

                    Ident = ch.ToString();
                    Token.Value = Ident;                    

                    OnSymbolFound(ref Token, ch);
                    // Steps over the symbol; after a combination match this lands just past the
                    // whole key.
                    ++m_nReadPos;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Moves m_nReadPos past the last char, so the next token comes from the next line. An
        /// empty or null line leaves the token unchanged.
        /// </summary>
        public void InforceGotoEndOfLine(ref TGToken Token)
        {
            if ((m_sCurrLine != null) && (m_sCurrLine.Length > 0))
            {
                m_nReadPos = m_sCurrLine.Length;
                Token.TokenClass = TGToken.ETokenClass.EOL;
                Token.Value = "";
            }
        }
        /// <summary>
        /// Uses the first-character form of IsCombination, so the first key in enumeration order
        /// that starts with ch wins. It then moves the cursor back by BackPosition. With no match,
        /// both the token and the cursor are unchanged.
        /// </summary>
        public void AddToken(ref TGToken Token, char ch, int BackPosition)
        {
            foreach (KeyValuePair<string, int> keyValue in m_Combinations)
            {
                if (IsCombination(keyValue.Key, ch))
                {
                    Token.TokenClass = TGToken.ETokenClass.Combination;
                    Token.TokenType = keyValue.Value;
                    m_nReadPos -= BackPosition;
                    return;
                }
            }

        }
    }

}
