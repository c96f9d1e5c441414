/*
 * Splits input, one line at a time, into tokens for the expression parser. A subclass supplies
 * lines through ReadNextLine. Every scanner here works on the same line in m_sCurrLine and the
 * same index m_nReadPos. Each scanner either moves that index past what it matched or leaves it
 * where it found it, so the next scanner in the chain starts from the same place. GetNextToken
 * skips delimiters and pulls new lines when the current one is used up. It then tries the scanners
 * in an order set by the NumbersPriority flag, falling back to a one-character symbol. Keyword and
 * combination tables, filled before scanning, refine identifier and symbol tokens through
 * OnIdentFound and OnSymbolFound. Errors are kept both as a counter and as a separate list of
 * CErrorItem entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalnoRel.Service.Parser.ParserCore
{
    public abstract class CBaseParser
    {
        /// <summary>
        /// Returned by the character readers when the read position is past the line. IsDelimiter
        /// also counts it as a delimiter, so an embedded '\0' is skipped like a space.
        /// </summary>
        public const char NULL_CHAR = '\0';
        /// <summary>
        /// Maps identifier text to a token type and is filled by AddKeywords. Lookup uses the
        /// default string comparer, so it is exact and case-sensitive: "Sin" and "sin" are
        /// different keys.
        /// </summary>
        Dictionary<String, int> m_Keywords = new Dictionary<string, int>();
        /// <summary>
        /// Maps operator strings to a token type and is filled by AddCombinations. OnSymbolFound
        /// matches whole entries at the read position, longest first, while AddToken looks only at
        /// each entry's first character.
        /// </summary>
        Dictionary<String, int> m_Combinations = new Dictionary<string, int>();

        /// <summary>
        /// Raised by each Error overload. It is not the size of mGrammerErrors, which only AddError
        /// grows.
        /// </summary>
        int m_nErrorCount;
        /// <summary>
        /// GetNextToken produces no EOL token while this is 1 or less.
        /// </summary>
        protected long m_nLineNumber;
        /// <summary>
        /// Starts empty, so the first GetNextToken finds the line exhausted and asks ReadNextLine
        /// for input.
        /// </summary>
        protected string m_sCurrLine = "";
        /// <summary>
        /// Bit set of ESTATE flags. It is zero after construction, so neither numbers priority nor
        /// EOL tokens are on by default.
        /// </summary>
        int m_State;

        /// <summary>
        /// Index of the next unread character in m_sCurrLine. A value equal to the line length
        /// means the line is used up.
        /// </summary>
        protected int m_nReadPos;

        /// <summary>
        /// Holds structured errors in the order AddError received them; GetErrorEnum reads the last
        /// one.
        /// </summary>
        List<CErrorItem> mGrammerErrors = new List<CErrorItem>();

        /// <summary>
        /// Codes that CErrorItem turns into messages. NoError has no message and is what
        /// GetErrorEnum returns when the list is empty.
        /// </summary>
        public enum ErrorCodeEnum
        {
            NoError = 0,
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
        }

        public class CErrorItem
        {
            protected ErrorCodeEnum mErrorEnum;
            protected int mErrorPosition;
            /// <summary>
            /// The two-argument constructor leaves this null. String concatenation turns null into
            /// an empty string, so a message that quotes it then shows an empty pair of quotes.
            /// </summary>
            protected String mVariable;

            public ErrorCodeEnum ErrorEnum => mErrorEnum;

            public CErrorItem(ErrorCodeEnum errorEnum, int errorPosition)
            {
                mErrorEnum = errorEnum;
                mErrorPosition = errorPosition;
            }

            public CErrorItem(ErrorCodeEnum errorEnum, int errorPosition, String variable)
            {
                mErrorEnum = errorEnum;
                mErrorPosition = errorPosition;
                mVariable = variable;
            }

            /// <summary>
            /// Picks a fixed text by code, and NoError matches no case, so it returns null. Three
            /// codes quote mVariable: NotDefinedVariable with variable x yields x in quotes
            /// followed by " is not selected ", trailing space included.
            /// </summary>
            public String GetErrorString(String recommendString)
            {
                String retString = null;

                switch (mErrorEnum)
                {
                    case ErrorCodeEnum.MissingCloseParenthesis:
                        retString = "Missing close parenthesis";
                        break;
                    case ErrorCodeEnum.MissingOpenParenthesis:
                        retString = "Missing open parenthesis";
                        break;
                    case ErrorCodeEnum.MissingOperator:
                        retString = "Missing operator";
                        break;
                    case ErrorCodeEnum.MissingParameter:
                        retString = "Missing the parameter in function";
                        break;
                    case ErrorCodeEnum.NotDefinedVariable:
                        retString = "\"" + mVariable + "\" is not selected ";
                        break;
                    case ErrorCodeEnum.ExpectedNumberOrFunction:
                        retString = "Expected the number or function";
                        break;
                    case ErrorCodeEnum.ExpectedFunctionName:
                        retString = "Expected the correct function";
                        break;
                    case ErrorCodeEnum.UnknownSymbol:
                        retString = "\"" + mVariable + "\" is unknown symbol, use correct symbol instead of ";
                        break;
                    case ErrorCodeEnum.InvalidNumner:
                        retString = "Invalid number";
                        break;
                    case ErrorCodeEnum.AlreadyDefinedVariable:
                        retString = "\"" + mVariable + "\" is already defined, use another variable instead of ";
                        break;
                    case ErrorCodeEnum.AlreadyDefinedY:
                        retString = "\"y\" is a reserved variable, using other variable";
                        break;
                }
                return retString;
            }

            public int GetErrorPosition()
            {
                return mErrorPosition;
            }
        }

        /// <summary>
        /// Read position, line number and error count start at zero; the current line is already
        /// the empty string from its initializer.
        /// </summary>
        public CBaseParser()
        {
            m_nLineNumber = 0;
            m_nErrorCount = 0;
            m_nReadPos = 0;
        }

        /// <summary>
        /// Reads the entries of the segment, from its Offset on. Empty keys are skipped.
        /// </summary>
        public void AddKeywords(ArraySegment<KeyValuePair<string, int>> Keywords)
        {
            // Dictionary.Add throws ArgumentException for a key already in the table, including
            // one registered by an earlier call, and the entries added before it stay. A null key
            // throws when its Length is read.
            for (int i = 0; i < Keywords.Count; i++)
            {
                KeyValuePair<string, int> pair = Keywords.Array[Keywords.Offset + i];
                if (pair.Key.Length > 0)
                {
                    m_Keywords.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Same indexing rule as AddKeywords: entries are read from Array[Offset..Offset+Count-1].
        /// </summary>
        public void AddCombinations(ArraySegment<KeyValuePair<string, int>> Combinations)
        {
            // Follows the same duplicate rule as AddKeywords. Skipping empty keys keeps every
            // stored entry at least one character long, which IsCombination(string, char) relies
            // on when it reads sTestString[0].
            for (int i = 0; i < Combinations.Count; i++)
            {
                KeyValuePair<string, int> pair = Combinations.Array[Combinations.Offset + i];
                if (pair.Key.Length > 0)
                {
                    m_Combinations.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// The two values are separate bits, so both flags can be set at once.
        /// </summary>
        [Flags]
        public enum ESTATE
        {
            NumbersPriority = 0x0001,
            ReturnEolToken = 0x0002
        }

        /// <summary>
        /// ORs the bit in or masks it out and leaves the other flag as it is. With both flags set
        /// (3), clearing NumbersPriority gives 3 &amp; ~1 = 2.
        /// </summary>
        public void SetState(ESTATE eState, bool bSet)
        {
            if (bSet)
            {
                m_State = m_State | (int)eState;
            }
            else
            {
                m_State = m_State & ~(int)eState;
            }
        }

        /// <summary>
        /// True only when every bit of eState is set. Asking for NumbersPriority | ReturnEolToken
        /// (3) while only one flag is on gives false.
        /// </summary>
        public bool IsState(ESTATE eState)
        {
            return ((m_State & (int)eState) == (int)eState);
        }

        /// <summary>
        /// GetNextToken and GetOnIdentFound call this for identifier tokens. A match turns the
        /// token into a Keyword with the table's type; a miss leaves class and type untouched.
        /// </summary>
        protected virtual void OnIdentFound(ref CToken Token)
        {
            if (m_Keywords.ContainsKey(Token.Value))
            {
                Token.TokenClass = CToken.ETokenClass.Keyword;
                Token.TokenType = m_Keywords[Token.Value];
            }
        }

        /// <summary>
        /// Every Number token gets FloatValue here whatever its text, so "12", ".5" and "1E-3" all
        /// share one type.
        /// </summary>
        protected virtual void OnNumberFound(ref CToken Token)
        {
            if (Token.TokenClass == CToken.ETokenClass.Number)
            {
                Token.TokenType = (int)CToken.ETokenType.FloatValue;
            }
        }

        /// <summary>
        /// Marks Array tokens from GetArray with ArrayValue; tokens of any other class pass through
        /// unchanged.
        /// </summary>
        protected virtual void OnArrayFound(ref CToken Token)
        {
            if (Token.TokenClass == CToken.ETokenClass.Array)
            {
                Token.TokenType = (int)CToken.ETokenType.ArrayValue;
            }
        }

        /// <summary>
        /// Hook for subclasses; the base leaves comment tokens as GetComment built them.
        /// </summary>
        protected virtual void OnCommentFound(ref CToken Token)
        {

        }

        #region findCombinations
        /// <summary>
        /// Called while the read position is still on the symbol character. The longest table
        /// entry matching at that position wins, so "&lt;=" beats "&lt;". The read position then
        /// moves Length-1 further, and the caller steps over the last character.
        /// </summary>
        protected virtual void OnSymbolFound(ref CToken Token, char ch)
        {
            // The table is sorted again on every call, and OrderByDescending is a stable sort, so
            // entries of equal length keep dictionary order. Trace on line "a<=b" with "<" and
            // "<=" registered and read position 1: "<=" is tried first and matches, the position
            // becomes 2, and GetNextToken's increment leaves it at 3 on 'b'. With no match the
            // token stays a Symbol and the position is left for the caller.
            foreach (KeyValuePair<string, int> pair in m_Combinations.OrderByDescending(entry => entry.Key.Length))
            {
                if (IsCombination(pair.Key))
                {
                    Token.TokenClass = CToken.ETokenClass.Combination;
                    Token.TokenType = pair.Value;
                    m_nReadPos += (pair.Key.Length - 1);
                    return;
                }
            }
        }
        #endregion
        #region GetNextChar
        /// <summary>
        /// Peeks without moving. NULL_CHAR stands for end of line, which also covers an empty line.
        /// </summary>
        public char GetCurrentChar()
        {
            char ret = NULL_CHAR;
            if (m_nReadPos < m_sCurrLine.Length)
            {
                ret = m_sCurrLine[m_nReadPos];
            }
            return ret;
        }

        /// <summary>
        /// Peeks one character beyond the read position. On line "ab" at position 1, the test 1
        /// &lt; 1 fails and NULL_CHAR comes back.
        /// </summary>
        public char LookAtNextChar()
        {
            char ret = NULL_CHAR;
            if (m_nReadPos < m_sCurrLine.Length - 1)
            {
                ret = m_sCurrLine[m_nReadPos + 1];
            }
            return ret;
        }

        /// <summary>
        /// Consumes one character. At end of line it loads the next line and returns that line's
        /// character at m_nReadPos, so the line break itself yields no character. NULL_CHAR comes
        /// back when ReadNextLine returns false or the new line has nothing at that position. The
        /// base version always sets bCharNotEscaped to true; overrides can change that.
        /// </summary>
        public virtual char GetNextChar(out bool bCharNotEscaped)
        {
            char ret = NULL_CHAR;
            bCharNotEscaped = true;

            if (m_nReadPos < m_sCurrLine.Length)
            {
                // If parameter valid then get pointer char
                ret = m_sCurrLine[m_nReadPos];
                m_nReadPos++;
            }
            else
            {
                // Else if EOL, then read next line
                // An empty fresh line gives NULL_CHAR, as the end of a line does.
                if (ReadNextLine() && m_nReadPos < m_sCurrLine.Length)
                {
                    ret = m_sCurrLine[m_nReadPos];
                    m_nReadPos++;
                }
            }

            return ret;
        }
        #endregion
        /// <summary>
        /// Searches only the window of sTestString.Length characters that starts at the read
        /// position, and accepts a hit only at that position. When the window runs past the line,
        /// IndexOf throws ArgumentOutOfRangeException, which is caught and counts as no match. For
        /// example, on "x&lt;=" (length 3) at position 2, "&lt;=" needs indices 2 to 3 and fails.
        /// </summary>
        public bool IsCombination(string sTestString)
        {
            int nResult = -1;
            try
            {
                nResult = m_sCurrLine.IndexOf(sTestString, m_nReadPos, sTestString.Length);
            }
            catch (Exception)
            {

            }
            return (nResult == m_nReadPos && m_sCurrLine.Length > 0);
        }

        /// <summary>
        /// Compares only the first character of sTestString with ch and ignores the read position,
        /// so "&lt;=" and "&lt;&gt;" both match '&lt;'.
        /// </summary>
        public bool IsCombination(string sTestString, char ch)
        {
            bool bResult = false;

            if (sTestString[0] == ch)
            {
                bResult = true;
            }
            return (bResult && m_sCurrLine.Length > 0);
        }

        /// <summary>
        /// Moves the read position over delimiters at the current spot and stops at end of line. A
        /// null or empty line is left alone.
        /// </summary>
        public void RemoveBeginDelimiter()
        {
            if (m_sCurrLine != null)
            {
                if (m_sCurrLine.Length > 0)
                {
                    while (!IsEndOfCurrentLine() && IsDelimiter(m_sCurrLine[m_nReadPos]))
                    {
                        m_nReadPos++;
                    }
                }
            }
        }

        /// <summary>
        /// Scans a continuation line of a comment for the end marker. If the marker is at the read
        /// position it succeeds at once; otherwise it steps until the marker or the end of the
        /// line. It returns false when the whole line is comment, which makes GetComment read
        /// another line.
        /// </summary>
        protected bool ReadDownToEndOfComment(ref string Ident)
        {
            bool returnValue = false;
            int nFirstReadPosition = m_nReadPos;

            if (IsCommentEndFound(false))
                returnValue = true;
            else
            {
                while (!IsCommentEndFound(false) && !IsEndOfCurrentLine())
                {
                    m_nReadPos++;
                }

                if (!IsEndOfCurrentLine())
                    returnValue = true;
            }

            // Also when the line starts with the end marker, so that the marker is stepped over.
            if (nFirstReadPosition != m_nReadPos || returnValue)
            {
                // Copy stops before m_nReadPos, so the end marker is not part of the text; the
                // IsCommentEndFound(true) call then lets an override step over it.
                Ident += Copy(nFirstReadPosition, m_nReadPos);
                IsCommentEndFound(true);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the characters from nStartPos up to, but not including, the end index, after
        /// clamping. A negative start becomes 0, and a start at or past the line gives "". The end
        /// is cut to Length-1 and then raised to at least m_nReadPos. Trace on "abc": Copy(0, 3)
        /// with read position 3 cuts the end to 2, raises it back to 3 and returns "abc".
        /// </summary>
        protected string Copy(int nStartPos, int nEndPos)
        {
            int nCopyStartPos = nStartPos;
            int nCopyEndPos = nEndPos;
            string returnValue = "";

            // Check string start position
            if (nCopyStartPos < 0)
            {
                nCopyStartPos = 0;
            }

            if (nCopyStartPos < m_sCurrLine.Length)
            {
                // Check string end position
                if (nCopyEndPos >= m_sCurrLine.Length)
                {
                    nCopyEndPos = m_sCurrLine.Length - 1;
                }

                // Check string end position
                if (nCopyEndPos < 0)
                {
                    nCopyEndPos = 0;
                }

                // Check string end position
                if (nCopyEndPos < m_nReadPos)
                {
                    nCopyEndPos = m_nReadPos;
                }

                for (int i = nCopyStartPos; i < nCopyEndPos; i++)
                {
                    returnValue += m_sCurrLine[i].ToString();
                }
            }

            return returnValue;
        }

        #region bool is...
        /// <summary>
        /// The set is tab, newline, space and NULL_CHAR. A carriage return is not in it, so with
        /// the base scanners a '\r' left in a line comes out as a one-character Symbol token.
        /// </summary>
        protected virtual bool IsDelimiter(char ch)
        {
            return (ch == '\t' || ch == '\n' || ch == ' ' || ch == CBaseParser.NULL_CHAR);
        }

        /// <summary>
        /// Char.IsLetter accepts any Unicode letter, not only ASCII ones.
        /// </summary>
        protected virtual bool IsAlfa(char ch)
        {
            return (Char.IsLetter(ch));
        }

        protected virtual bool IsAlfaNum(char ch)
        {
            return (Char.IsLetterOrDigit(ch) == true);
        }

        /// <summary>
        /// An identifier must begin with a letter, so "_x" does not scan as one identifier: '_'
        /// becomes a symbol and "x" an identifier.
        /// </summary>
        protected virtual bool IsIdentStart(char ch)
        {
            return IsAlfa(ch);
        }

        /// <summary>
        /// After the first letter, digits and '_' are also allowed, so "x_1" is one identifier.
        /// </summary>
        protected virtual bool IsIdentNext(char ch)
        {
            return (IsAlfa(ch) || Char.IsDigit(ch) || ch == '_');
        }

        /// <summary>
        /// Adds '$' to the identifier characters so that GetRange can scan through it.
        /// </summary>
        protected virtual bool IsRangeNext(char ch)
        {
            return (IsAlfa(ch) || Char.IsDigit(ch) || ch == '_' || IsDalla(ch));
        }

        /// <summary>
        /// Adds '@' to the identifier characters in the same way, for GetArray.
        /// </summary>
        protected virtual bool IsArrayNext(char ch)
        {
            return (IsAlfa(ch) || Char.IsDigit(ch) || ch == '_' || IsAt(ch));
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
        /// A leading '.' starts a number, so ".5" is a Number token, and so is a lone ".".
        /// </summary>
        protected virtual bool IsNumberStart(char ch)
        {
            return (Char.IsDigit(ch) || ch == '.');
        }

        protected virtual bool IsNumberNext(char ch)
        {
            return (Char.IsDigit(ch));
        }

        protected virtual bool IsDotNext(char ch)
        {
            return (ch == '.');
        }

        /// <summary>
        /// Only an upper-case 'E', and a '-' right after it, are accepted inside a number, so "1E-1"
        /// is one number token and "1-2" is a subtraction.
        /// </summary>
        protected virtual bool IsScientific(char ch)
        {
            // The lookback at m_nReadPos - 1 stays in range only because GetNumber has already
            // consumed the first character before testing the rest. '+' is not accepted, so "1E+2"
            // gives the number "1E", then the symbol '+', then the number "2".
            return (ch == 'E' || (ch == '-' && m_sCurrLine[m_nReadPos - 1] == 'E'));
        }

        /// <summary>
        /// Accepts digits and the letters a to f in either case. Char.IsDigit also accepts
        /// non-ASCII decimal digits.
        /// </summary>
        protected virtual bool IsHexDigit(char ch)
        {
            return (Char.IsDigit(ch) == true || Char.ToLower(ch) == 'a' || Char.ToLower(ch) == 'b' || Char.ToLower(ch) == 'c' ||
                    Char.ToLower(ch) == 'd' || Char.ToLower(ch) == 'e' || Char.ToLower(ch) == 'f');
        }

        /// <summary>
        /// The base default is always true with no movement. IsCommentEndFound also returns true,
        /// so GetComment then moves nothing and returns false; without overrides no Comment token
        /// is ever produced.
        /// </summary>
        protected virtual bool IsCommentStartFound(bool bMoveReadPosition)
        {
            return true;
        }

        /// <summary>
        /// Overrides are called with false to test for the end marker without moving, and with true
        /// to step over it.
        /// </summary>
        protected virtual bool IsCommentEndFound(bool bMoveReadPosition)
        {
            return true;
        }

        /// <summary>
        /// A null line counts as ended, which makes GetNextToken ask ReadNextLine for more input.
        /// </summary>
        protected bool IsEndOfCurrentLine()
        {
            bool bEOL = true;

            if (m_sCurrLine != null)
            {
                bEOL = (m_nReadPos >= m_sCurrLine.Length);
            }
            return bEOL;
        }
        #endregion
        #region GetTokenProcess
        /// <summary>
        /// Accepts an identifier whose scanned run ends with '$' directly before '='. Trace on
        /// "a$=5": 'a' is consumed, the loop takes '$' and stops at '=' with position 2. The
        /// previous character is '$', so the text is "a$" and the '=' is left for the next token.
        /// For "x$y=" the last character is 'y', so the position goes back for the other scanners.
        /// The read position must be inside the line, because it is indexed before any bounds
        /// check.
        /// </summary>
        protected virtual bool GetRange(ref string Ident)
        {
            bool bFound = false;

            int nFirstReadPosition = m_nReadPos;
            int nStartReadPos = m_nReadPos;

            if (m_sCurrLine != null && IsIdentStart(m_sCurrLine[m_nReadPos]))
            {
                m_nReadPos++;

                if (m_nReadPos < m_sCurrLine.Length)
                {
                    while (!IsEndOfCurrentLine() && IsRangeNext(m_sCurrLine[m_nReadPos]))
                    {
                        m_nReadPos++;
                    }

                    int nPreviousChar = m_nReadPos - 1;

                    if (!IsEndOfCurrentLine() && IsEqualNext(m_sCurrLine[m_nReadPos]) && m_nReadPos > 0 && IsDalla(m_sCurrLine[nPreviousChar]))
                    {
                        // Is range
                        bFound = true;
                    }
                    else
                    {
                        bFound = false;
                        m_nReadPos = nStartReadPos;
                    }
                }
            }

            if (bFound && nFirstReadPosition != m_nReadPos)
            {
                Ident = Copy(nFirstReadPosition, m_nReadPos);
            }
            else
            {
                m_nReadPos = nStartReadPos;
            }

            return bFound;
        }

        /// <summary>
        /// Accepts a run of identifier characters and '@' whose last character is '@'; no '=' is
        /// needed, so "arr@ + 1" gives "arr@". On "a@b" the run ends with 'b' and the position is
        /// restored. The text then splits into the identifier "a", the symbol '@' and the
        /// identifier "b".
        /// </summary>
        protected virtual bool GetArray(ref string Ident)
        {
            bool bFound = false;

            int nFirstReadPosition = m_nReadPos;
            int nStartReadPos = m_nReadPos;

            if (m_sCurrLine != null && IsIdentStart(m_sCurrLine[m_nReadPos]))
            {
                m_nReadPos++;

                if (m_nReadPos < m_sCurrLine.Length)
                {
                    while (!IsEndOfCurrentLine() && IsArrayNext(m_sCurrLine[m_nReadPos]))
                    {
                        m_nReadPos++;
                    }

                    int nPreviousChar = m_nReadPos - 1;

                    if (m_nReadPos > 0 && IsAt(m_sCurrLine[nPreviousChar]))
                    {
                        // Is array
                        bFound = true;
                    }
                    else
                    {
                        bFound = false;
                        m_nReadPos = nStartReadPos;
                    }
                }
            }

            if (bFound && nFirstReadPosition != m_nReadPos)
            {
                Ident = Copy(nFirstReadPosition, m_nReadPos);
            }
            else
            {
                m_nReadPos = nStartReadPos;
            }
            return bFound;
        }

        /// <summary>
        /// Unlike GetRange and GetArray, this checks the read position against the length before
        /// indexing. Ident is assigned only when at least one character was taken, so on failure it
        /// keeps its previous value.
        /// </summary>
        protected virtual bool GetIdent(ref string Ident)
        {
            bool bFound = true;

            int nFirstReadPosition = m_nReadPos;

            if (m_sCurrLine != null && m_nReadPos < m_sCurrLine.Length && IsIdentStart(m_sCurrLine[m_nReadPos]))
            {
                m_nReadPos++;

                if (m_nReadPos < m_sCurrLine.Length)
                {
                    while (!IsEndOfCurrentLine() && IsIdentNext(m_sCurrLine[m_nReadPos]))
                    {
                        m_nReadPos++;
                    }
                }
            }
            else
            {
                bFound = false;
            }

            if (nFirstReadPosition != m_nReadPos)
            {
                Ident = Copy(nFirstReadPosition, m_nReadPos);
            }

            return bFound;
        }

        /// <summary>
        /// IsCommentStartFound(true) steps over the start marker, then the line is scanned for the
        /// end marker. If the line ends first, a "\n" is appended and ReadNextLine pulls lines
        /// until ReadDownToEndOfComment finds the marker. Running out of input returns false, so
        /// GetNextToken makes no Comment token. A one-line comment is copied, and the hook steps
        /// over the end marker; the result is whether that hook reported the marker.
        /// </summary>
        protected virtual bool GetComment(ref string Ident)
        {
            bool bCommentFinished = false;
            bool bMultiLine = false;

            int nStartReadPos = m_nReadPos;
            if (IsCommentStartFound(true))
            {
                nStartReadPos = m_nReadPos;

                while (!IsCommentEndFound(false) && !IsEndOfCurrentLine())
                {
                    m_nReadPos++;
                }

                bMultiLine = (IsEndOfCurrentLine() && !IsCommentEndFound(false));

                if (bMultiLine)
                {
                    Ident = Copy(nStartReadPos, m_nReadPos);

                    Ident = Ident + "\n";

                    bCommentFinished = ReadNextLine();
                    while (bCommentFinished && !ReadDownToEndOfComment(ref Ident))
                    {
                        bCommentFinished = ReadNextLine();
                        if (bCommentFinished)
                        {
                            Ident = Ident + "\n";
                        }
                    }

                }
            }

            if (bMultiLine == false && nStartReadPos != m_nReadPos)
            {
                Ident = Copy(nStartReadPos, m_nReadPos);
                bCommentFinished = IsCommentEndFound(true);

                m_nReadPos++;
            }
            return bCommentFinished;

        }

        /// <summary>
        /// Takes a digit or '.', then digits, dots, 'E' and a '-' right after 'E', without checking
        /// the shape. So "1.2.3" is one Number token, and "12E-3+4" stops at '+', giving "12E-3".
        /// </summary>
        protected virtual bool GetNumber(ref string Ident)
        {
            bool bFound = true;

            int nFirstReadPosition = m_nReadPos;

            if (m_nReadPos < m_sCurrLine.Length && IsNumberStart(m_sCurrLine[m_nReadPos]))
            {
                m_nReadPos++;
                while (!IsEndOfCurrentLine() && (IsNumberNext(m_sCurrLine[m_nReadPos]) || IsDotNext(m_sCurrLine[m_nReadPos]) || IsScientific(m_sCurrLine[m_nReadPos])))
                {
                    m_nReadPos++;
                }
            }
            else
            {
                bFound = false;
            }

            if (nFirstReadPosition != m_nReadPos)
            {
                Ident = Copy(nFirstReadPosition, m_nReadPos);
            }

            return bFound;
        }
        #endregion
        #region ErrorCode
        /// <summary>
        /// GetNextToken calls this each time ReadNextLine reports no more input, before the EOF
        /// token is returned.
        /// </summary>
        protected virtual void EndOfParsingReport()
        {
        }

        /// <summary>
        /// The base Error overloads only count; none of them adds to mGrammerErrors, which is
        /// filled only through AddError.
        /// </summary>
        public virtual void Error(string Text)
        {

            m_nErrorCount++;
        }

        public virtual void Error(ErrorCodeEnum errorEnum)
        {
            m_nErrorCount++;
        }

        public virtual void Error(ErrorCodeEnum errorEnum, String variable)
        {
            m_nErrorCount++;
        }

        /// <summary>
        /// add an error to the error list
        /// </summary>
        public void AddError(CErrorItem errorItem)
        {
            mGrammerErrors.Add(errorItem);
        }

        /// <summary>
        /// get list of errors
        /// </summary>
        public List<CErrorItem> GetError()
        {
            return mGrammerErrors;
        }

        /// <summary>
        /// return enum of error
        /// </summary>
        public ErrorCodeEnum GetErrorEnum()
        {
            if (mGrammerErrors.Count > 0)
            {
                return mGrammerErrors[mGrammerErrors.Count - 1].ErrorEnum;
            }

            return ErrorCodeEnum.NoError;
        }

        /// <summary>
        /// clear error list
        /// </summary>
        public void ClearError()
        {
            mGrammerErrors.Clear();
        }
        #endregion
        #region GetToken
        /// <summary>
        /// Returns false only when the current line is used up and ReadNextLine returns false; the
        /// token is then EOF with type EndOfFile. With ReturnEolToken set and LineNumber above 1,
        /// each new line ends the call with an EOL token before any of it is scanned, blank lines
        /// included; without the flag, blank lines are skipped. Trace on "x&lt;=2" with "&lt;="
        /// registered, default mode: the identifier "x", then a Combination whose Value is "&lt;"
        /// only, then the number "2".
        /// </summary>
        public virtual bool GetNextToken(ref CToken Token)
        {
            bool bTokenFound = true;
            string Ident = "";

            Token.SetTokenClass(CToken.ETokenClass.None);

            RemoveBeginDelimiter();

            if (IsEndOfCurrentLine())
            {
                while (bTokenFound && IsEndOfCurrentLine())
                {
                    bTokenFound = ReadNextLine();
                    if (bTokenFound)
                    {
                        RemoveBeginDelimiter();
                        if (m_nLineNumber > 1 && IsState(ESTATE.ReturnEolToken))
                        {
                            Token.SetTokenClass(CToken.ETokenClass.EOL);
                            break;
                        }
                    }
                }
                if ((bTokenFound == false))
                {
                    Token.TokenClass = CToken.ETokenClass.EOF;
                    Token.TokenType = (int)CToken.ETokenType.EndOfFile;
                    EndOfParsingReport();
                }
            }

            if (bTokenFound)
            {
                if (Token.TokenClass == CToken.ETokenClass.None)
                {
                    // With NumbersPriority the order is number, identifier, comment, symbol.
                    // Otherwise it is range, array, identifier, number, comment, symbol, so "a$="
                    // becomes a range before it can become an identifier.
                    if (IsState(ESTATE.NumbersPriority))
                    {
                        if (GetNumber(ref Ident))
                        {
                            Token.TokenClass = CToken.ETokenClass.Number;
                            Token.Value = Ident;

                            OnNumberFound(ref Token);
                        }
                        else
                        {
                            if (GetIdent(ref Ident))
                            {
                                Token.TokenClass = CToken.ETokenClass.Ident;
                                Token.Value = Ident;

                                OnIdentFound(ref Token);
                            }
                            else
                            {
                                if (GetComment(ref Ident))
                                {
                                    Token.TokenClass = CToken.ETokenClass.Comment;
                                    Token.Value = Ident;

                                    OnCommentFound(ref Token);
                                }
                                else
                                {
                                    if ((!IsEndOfCurrentLine()) && (m_sCurrLine != null) && (m_sCurrLine.Length >= 1))
                                    {
                                        char c = m_sCurrLine[m_nReadPos];

                                        Token.TokenClass = CToken.ETokenClass.Symbol;
                                        Ident = c.ToString();

                                        Token.Value = Ident;

                                        OnSymbolFound(ref Token, c);
                                        m_nReadPos++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GetRange(ref Ident))
                        {
                            Token.TokenClass = CToken.ETokenClass.Range;
                            Token.Value = Ident;
                        }
                        else
                        {
                            if (GetArray(ref Ident))
                            {
                                Token.TokenClass = CToken.ETokenClass.Array;
                                Token.Value = Ident;

                                OnArrayFound(ref Token);
                            }
                            else
                            {
                                if (GetIdent(ref Ident))
                                {
                                    Token.TokenClass = CToken.ETokenClass.Ident;
                                    Token.Value = Ident;

                                    OnIdentFound(ref Token);
                                }
                                else
                                {
                                    if (GetNumber(ref Ident))
                                    {
                                        Token.TokenClass = CToken.ETokenClass.Number;
                                        Token.Value = Ident;

                                        OnNumberFound(ref Token);
                                    }
                                    else
                                    {
                                        if (GetComment(ref Ident))
                                        {
                                            Token.TokenClass = CToken.ETokenClass.Comment;
                                            Token.Value = Ident;

                                            OnCommentFound(ref Token);
                                        }
                                        else
                                        {
                                            if ((!IsEndOfCurrentLine()) && (m_sCurrLine.Length >= 1))
                                            {
                                                char c = m_sCurrLine[m_nReadPos];

                                                Token.TokenClass = CToken.ETokenClass.Symbol;
                                                Ident = c.ToString();

                                                Token.Value = Ident;

                                                OnSymbolFound(ref Token, c);
                                                // Steps over the last character of the symbol or
                                                // of the matched combination.
                                                m_nReadPos++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bTokenFound;
        }

        /// <summary>
        /// Lets outside code apply the keyword table to a token it built itself; the result is
        /// always true.
        /// </summary>
        public bool GetOnIdentFound(ref CToken Token)
        {
            OnIdentFound(ref Token);

            return true;
        }

        /// <summary>
        /// Moves the read position past the last character, so the next call starts on the next
        /// line.
        /// </summary>
        public void InforceGotoEndOfLine(ref CToken Token)
        {
            // The token becomes an EOL with empty text. On an empty or null line, both the token
            // and the read position stay unchanged.
            if (m_sCurrLine != null)
            {
                if (m_sCurrLine.Length > 0)
                {
                    m_nReadPos = m_sCurrLine.Length;
                    Token.TokenClass = CToken.ETokenClass.EOL;
                    Token.Value = "";
                }
            }
        }

        /// <summary>
        /// Walks the combination table in dictionary enumeration order and takes the first entry
        /// whose first character is ch. With "&lt;=" and "&lt;&gt;" both stored, that order decides
        /// which one wins. On a match the token becomes a Combination and the read position moves
        /// back by BackPosition; with no match nothing changes.
        /// </summary>
        public void AddToken(ref CToken Token, char ch, int BackPosition)
        {
            foreach (KeyValuePair<string, int> pair in m_Combinations)
            {
                if (IsCombination(pair.Key, ch))
                {
                    Token.TokenClass = CToken.ETokenClass.Combination;
                    Token.TokenType = pair.Value;
                    m_nReadPos -= BackPosition;
                    return;
                }
            }
        }

        public long LineNumber
        {
            get
            {
                return m_nLineNumber;
            }
        }

        public int ReadPos
        {
            get
            {
                return m_nReadPos;
            }
        }

        public string CurrentLine
        {
            get
            {
                return m_sCurrLine;
            }
        }
        #endregion
        /// <summary>
        /// Callers treat true as a new m_sCurrLine ready to scan from m_nReadPos, and false as the
        /// end of input, which GetNextToken turns into EOF.
        /// </summary>
        protected abstract bool ReadNextLine();
    }
}
