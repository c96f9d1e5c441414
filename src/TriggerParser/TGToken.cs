/*
 * Describes one token of a trigger expression. It defines character constants for the symbols, a
 * detailed kind (input signal, operator or output target), a token class and a numeric type code.
 * A token holds its class, an integer type code, its text, the detail kind, a component id and an
 * operator node reference. For Number tokens, the text is turned into an int, double or char on
 * request; other classes give 0 or '\0'. SetTokenClass sets class and type code together and
 * empties the text, so call it before assigning Value.
 */
using System;

namespace DalnoRel.Service.Parser.TriggerParser
{
    public class TGToken
    {
        #region Symbol Constants
        public const char SYMBOL_ANGLE_BRACKET_OPEN = '<';
        public const char SYMBOL_ANGLE_BRACKET_CLOSE = '>';

        public const char SYMBOL_ROUND_BRACKET_OPEN = '(';
        public const char SYMBOL_ROUND_BRACKET_CLOSE = ')';

        public const char SYMBOL_SQUARE_BRACKET_OPEN = '[';
        public const char SYMBOL_SQUARE_BRACKET_CLOSE = ']';

        public const char SYMBOL_BRACES_OPEN = '{';
        public const char SYMBOL_BRACES_CLOSE = '}';

        public const char SYMBOL_AT = '@';
        public const char SYMBOL_DOLLAR = '$';
        public const char SYMBOL_COLON = ':';
        public const char SYMBOL_EQUAL = '=';
        public const char SYMBOL_TILDE = '~';
        public const char SYMBOL_EXCLAMATION_MARK = '!';
        public const char SYMBOL_PLUS = '+';
        public const char SYMBOL_MINUS = '-';
        public const char SYMBOL_ASTERISK = '*';
        public const char SYMBOL_SLASH = '/';
        public const char SYMBOL_CIRCUMFLEX_ACCENT = '^';
        public const char SYMBOL_SHARP = '#';
        public const char SYMBOL_PERCENT = '%';
        public const char SYMBOL_AMPERSAND = '&';
        public const char SYMBOL_QUOTATION_MARK = '\"';
        public const char SYMBOL_APOSTROPHE = '\'';
        public const char SYMBOL_DOT = '.';
        public const char SYMBOL_COMMA = ',';
        public const char SYMBOL_BACKSLASH = '\\';
        public const char SYMBOL_VERTICAL_LINE = '|';
        public const char SYMBOL_UNDERSCOPE = '_';
        public const char SYMBOL_PARAGRAPH = '?';
        public const char SYMBOL_QUESTION_MARK = '?';

        #endregion SymbolConstants

        #region Enum
        /// <summary>
        /// Values are implicit and count up from Empty = 0, so StartOfTokeTypeValue is 1,
        /// OpenBracket 2, CloseBracket 3 and InputSignalThreshold1 4; inserting or moving a member
        /// shifts the number of every member after it.
        /// </summary>
        public enum DetailTokenType
        {
            Empty = 0,

            // ****************
            StartOfTokeTypeValue,   // do not change this value, if change make sure you syncrhnoize with 
                                    // another program (C#)
            OpenBracket,
            CloseBracket,

            InputSignalThreshold1,      // do not change the order of the threshold, if you change please make
                                        // sure you change also in u8550ParserDll.CS
            InputSignalThreshold2,
            InputSignalThreshold3,
            InputSignalThreshold4,

            InputSignalWaitingAcqTrig,
            InputSignalWaitingTranTrig,

            InputSignalInitiatedAcqActive,
            InputSignalInitiatedTranActive,

            InputSignalQualifiedAcqTrig,
            InputSignalQualifiedTranTrig,

            InputSignalArbListTrigged,
            InputSignalBusTrigged,

            InputSignalDigitalPin1,     // do not change the order of the digital pin, if you change please make
                                        // sure you change also in u8550ParserDll.CS
            InputSignalDigitalPin2,
            InputSignalDigitalPin3,
            InputSignalDigitalPin4,
            InputSignalDigitalPin5,
            InputSignalDigitalPin6,
            InputSignalDigitalPin7,

            InputSignalStatusOutputOn,
            InputSignalStatusOutputOff,
            InputSignalStatusOutputStartOn,
            InputSignalStatusOutputStartOff,
            InputSignalStatusOutputSettled,

            InputSignalStatusCV,
            InputSignalStatusCC,
            InputSignalStatusCurrentLimitPlus,
            InputSignalStatusCurrentLimitMinus,
            InputSignalStatusVoltageLimitPlus,

            InputSignalStatusProtection,
            InputSignalStatusOpenSense,

            // ****************
            OperatorAnd,
            OperatorOr,
            OperatorNot,
            OperatorDelay,
            OperatorOpenBracket,
            OperatorCloseBracket,
            OperatorComma,

            // *****************
            OutputTargetDigitalPin1,        // do not change the order of the digital pin, if you change please make
                                            // sure you change also in u8550ParserDll.CS
            OutputTargetDigitalPin2,
            OutputTargetDigitalPin3,
            OutputTargetDigitalPin4,
            OutputTargetDigitalPin5,
            OutputTargetDigitalPin6,
            OutputTargetDigitalPin7,

            OutputTargetTransient,
            OutputTargetMeasurement,
            OutputTargetProtection,
            OutputTargetOutputOn,
            OutputTargetOutputOff,

            OutputTargetBlackBoxEvent1,
            OutputTargetBlackBoxEvent2,

            // *****************
            EndOfTokenTypeValue,

            // Codes of number, array and end-of-file tokens, past the values above.
            Number,
            Array,
            EOF,
        }

        /// <summary>
        /// Explicit codes run from 0 to 13, and EndOfTokenClassValues follows implicitly as 14, so
        /// it stays one past the last real class only while it is declared last.
        /// </summary>
        public enum ETokenClass
        {
            None = 0,

            Ident = 1,      // keyword
            Range = 2,
            InputSignalName = 3,

            Operator = 4,
            Combination = 5,

            Number = 6,

            Array = 7,
            Comment = 8,
            Symbol = 9,

            EOL = 10,           // end of line
            EOF = 11,           // end of file
            Brace = 12,

            DelayChild = 13,

            EndOfTokenClassValues,  // keep at the end
        }

        /// <summary>
        /// EndOfLine = 10 and EndOfFile = 11 match ETokenClass.EOL and EOF, so a type code copied
        /// from the class by SetTokenClass compares equal to them; StartOfTokeTypeValue and
        /// IntegerValue share the value 14.
        /// </summary>
        public enum ETokenType
        {
            // don't ever modify these token type
            NullValue = 0,
            EndOfFile = 11,
            EndOfLine = 10,

            StartOfTokeTypeValue = 14,

            IntegerValue = 14,          // ttReal          
            FloatValue = 15,           	// ttReal Plus Single, Real48, Double 
            ArrayValue = 16,
            ttKeyword = 17,
            EndOfTokenTypeValue = 18,
        }
        #endregion Enum

        private ETokenClass m_eTokenClass;
        private string m_sValue = "";
        /// <summary>
        /// Kept as a plain int so it can hold either an ETokenClass number, written by
        /// SetTokenClass, or an ETokenType value written through TokenType.
        /// </summary>
        private int m_nTokenType;

        //  Type Value
        public DetailTokenType DetailToken
        {
            get; set;
        }

        public int ComponentID    // only apply if detail token is signal, or output
        {
            get;
            set;
        }
        
        public TGExpressionNode OperatorNode
        {
            get;set;
        }

        /// <summary>
        /// Writes the class and its number into the type code in one step, for example Number gives
        /// type code 6, and clears Value; text assigned before this call is lost.
        /// </summary>
        public void SetTokenClass(ETokenClass TokenClass)
        {
            m_eTokenClass = TokenClass;
            m_nTokenType = (int)TokenClass;
            m_sValue = "";
        }
        /// <summary>
        /// Parses Value only for Number tokens; any other class returns 0. With bHex the text is
        /// read as hexadecimal without a prefix, so "1F" gives 31. Text that does not parse, or
        /// that overflows Int32, throws from Int32.Parse, because nothing here catches it.
        /// </summary>
        public int GetInteger(bool bHex)
        {
            int i = 0;
            if (TokenClass == ETokenClass.Number)
            {
                if (bHex)
                {
                    i = System.Int32.Parse(Value, System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    i = System.Int32.Parse(Value, System.Globalization.NumberStyles.Integer);
                }
            }
            return i;
        }

        /// <summary>
        /// Uses the invariant culture, so "2.5" reads as 2.5 on every machine. Only a
        /// FormatException is turned into NaN, while a non-Number token returns 0.
        /// </summary>
        public double GetDouble()
        {
            double i = 0;
            if (TokenClass == ETokenClass.Number)
            {
                try
                {
                    i = System.Double.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return System.Double.NaN;
                }
            }
            return i;
        }

        /// <summary>
        /// Unlike GetInteger, this parses with the current culture and the default integer style,
        /// and a parse failure is not caught.
        /// </summary>
        public int GetInt()
        {
            int i = 0;
            if (TokenClass == ETokenClass.Number)
            {
                i = System.Int32.Parse(Value);
            }
            return i;
        }

        // For String concatenation
        public char GetCharFromNumber(bool bHex)
        {
            char c = '\0';
            if (TokenClass == ETokenClass.Number)
            {
                int i = 0;
                if (bHex)
                {
                    i= System.Int32.Parse(Value, System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    i = System.Int32.Parse(Value, System.Globalization.NumberStyles.Integer);
                }
                // Parsed values below 256 become the char with that code, so hex "41" gives 65,
                // which is 'A'. A value of 256 or more leaves the result at '\0', the same as a
                // non-Number token.
                if (i < 256)
                {
                    c = (char)i;
                }
            }
            return c;
        }

        public ETokenClass TokenClass
        {
            get
            {
                return m_eTokenClass;
            }
            // Unlike SetTokenClass, setting the class here leaves TokenType and Value unchanged,
            // so the two can disagree afterwards.
            set
            {
                m_eTokenClass = value;
            }
        }

        public int TokenType
        {
            get
            {
                return m_nTokenType;
            }
            set
            {
                m_nTokenType = value;
            }
        }


        /// <summary>
        /// Starts as an empty string. The numeric getters parse this text, so it must hold digits
        /// in the form the chosen getter expects.
        /// </summary>
        public string Value
        {
            get
            {
                return m_sValue;
            }
            set
            {
                m_sValue = value;
            }
        }


    };
}
