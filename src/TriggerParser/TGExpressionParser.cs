using System;
using System.Collections.Generic;


namespace DalnoRel.Service.Parser.TriggerParser
{
    // =============================================================================
    // TGExpressionParser
    // -----------------------------------------------------------------------------
    // The grammar is the following:
    //
    // Start					:	END_OF_SCRIPT
    //							|	ExpressionList
    // ExpressionList		    : Expression
    //                          | ExpressionList, Expression
    // Expression               : FUNCTION '(' ParametersList ')'
    // ParametersList           : ParameterContent
    //                          | ParametersList, ParameterContent
    // ParameterContent         : Delay
    //                          | INPUT_SIGNAL
    //                          | Bracket
    // Delay                    : FLOAT
    // INPUT_SIGNAL             : FUNCTION '(' ParametersList ')'
    // Bracket                  : '(' EvalCombination ')'
    // EvalCombination          : EvalAndOr
    //                          | 'NOT' EvalAndOr
    // EvalAndOr                : Eval
    //                          | EvalAndOr 'AND' Eval
    //                          | EvalAndOr 'OR' Eval
    // Eval                     : INPUT_SIGNAL
    //                          | Bracket

    public class TGExpressionParser : TGBaseParser
    {
        public List<string> Input
        {
            get
            { return m_Input; }
            set
            { m_Input = value; }
        }
        /// <summary>
        /// Both user-facing keywords (signal names from the function table) and combination symbols
        /// (operators, Delay and punctuation) are registered with the base parser.
        /// </summary>
        public TGExpressionParser(List<string>Input, List<string> Output)
        {
            m_Input = Input;
            m_Output = Output;

            //Keywords are those the user can write
            ArraySegment<KeyValuePair<string, int>> FunctionArray = TGFunctionNode.Functions;

            AddKeywords(FunctionArray);

            //Combinations are the other keyWords.
            //"Function" combinations
            ArraySegment<KeyValuePair<string, int>> arraySegmentCombinations = new ArraySegment<KeyValuePair<string, int>>(COMBINATIONS);

            AddCombinations(arraySegmentCombinations);
        }

        /// <summary>
        /// Both a single quote and "//" start a line comment. When asked to move, the read position
        /// skips past the whole marker: one character or two.
        /// </summary>
        protected override bool IsCommentStartFound(bool bMoveReadPosition)
        {
            char cChar = GetCurrentChar();
            bool bRes = false;

            if (cChar == '\'')
            {
                bRes = true;

                if (bMoveReadPosition)
                    m_nReadPos++;

            }
            else if (cChar == '/' && LookAtNextChar() == '/')
            {

                bRes = true;

                if (bMoveReadPosition)
                    m_nReadPos += 2;
            }

            return bRes;
        }

        /// <summary>
        /// A comment runs to the end of the line. When asked to move, the read position jumps to
        /// the last character of the line, even when the end has not been reached yet.
        /// </summary>
        protected override bool IsCommentEndFound(bool bMoveReadPosition)
        {
            bool bRes = IsEndOfCurrentLine();

            // If the line is empty, Length - 1 gives -1.
            if (bMoveReadPosition)
                m_nReadPos = m_sCurrLine.Length - 1;

            return bRes;
        }

        /// <summary>
        /// The line at index m_nLineNumber is picked by walking the list. Returns false once every
        /// line has been read, and the current line then keeps its last value.
        /// </summary>
        protected override bool ReadNextLine()
        {
            bool bRes = false;
            int count = 0;

            if (LineNumber < m_Input.Count)
            {
                foreach (string current in m_Input)
                {
                    if (m_nLineNumber == count)
                    {
                        m_sCurrLine = current;
                    }

                    count++;
                }

                // The line number is advanced after the read, so LineNumber counts the lines
                // already consumed. The read position restarts at 0 for the new line.
                m_nLineNumber++;

                m_nReadPos = 0;

                bRes = true;
            }

            return bRes;
        }

        public override bool GetNextToken(ref TGToken Token)
        {
            bool bRes = false;
     
            bRes = base.GetNextToken(ref Token);

            // Comments are dropped, together with any run of EOLs that follows them, so callers
            // never see a comment token.
            while (bRes && Token.TokenClass == TGToken.ETokenClass.Comment)
            {
                //A comment is considered as whitespace
                bRes = base.GetNextToken(ref Token);

                //If we have a comment we skip the EOL as well
                while (bRes && Token.TokenClass == TGToken.ETokenClass.EOL)
                {
                    bRes = base.GetNextToken(ref Token);
                }
            }

            return bRes;
        }

        /// <summary>
        /// Resets the line counter and drops the current line and the read position, so the next
        /// token comes from the first input line.
        /// </summary>
        public void ResetLineNumber()
        {
            m_nLineNumber = 0;
            m_sCurrLine = "";
            m_nReadPos = 0;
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

        private List<string> m_Input;
        private List<string> m_Output;

        //The combination dictionary of the TGExpressions
        private KeyValuePair<string, int>[] COMBINATIONS = new[]
        {
            new KeyValuePair<string, int>("AND", (int)TGToken.DetailTokenType.OperatorAnd),
		    new KeyValuePair<string, int>("OR", (int)TGToken.DetailTokenType.OperatorOr),
		    new KeyValuePair<string, int>("NOT", (int)TGToken.DetailTokenType.OperatorNot),
		    new KeyValuePair<string, int>("Delay", (int)TGToken.DetailTokenType.OperatorDelay),
		    new KeyValuePair<string, int>(",", (int)TGToken.DetailTokenType.OperatorComma),
		    new KeyValuePair<string, int>("(", (int)TGToken.DetailTokenType.OperatorOpenBracket),
		    new KeyValuePair<string, int>(")", (int)TGToken.DetailTokenType.OperatorCloseBracket),	
		    
        };

    }
}
