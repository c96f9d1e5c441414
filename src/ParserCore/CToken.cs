/*
 * Holds one lexical token: its class, an integer type code and its text. It also offers helpers
 * that convert a number token's text to int, double or char. Parsers test TokenType for specific
 * symbols and TokenClass for broad kinds. The conversion helpers return 0 or '\0' for tokens that
 * are not numbers.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
	public class CToken
	{
		public enum ETokenClass
		{
			None = 0,
			Ident,
			Range,
			Keyword,
			Combination,
			Number,
			Array,
			Comment,
			Symbol,
			EOL,
			EOF,
			EndOfTokenClassValues
		}


		/// <summary>
		/// EndOfLine and EndOfFile sit below the value types. StartOfTokeTypeValue and IntegerValue
		/// share 11, and EndOfTokenTypeValue becomes 15.
		/// </summary>
		public enum ETokenType
		{
			NullValue		   = 0,
			EndOfFile		   = 10,
			EndOfLine		   = 9,
			StartOfTokeTypeValue  = 11,
			IntegerValue		= 11,
			FloatValue		  = 12,
			ArrayValue		  = 13,
			ttKeyword		   = 14,

			EndOfTokenTypeValue
		}

		public const char	SYMBOL_ANGLE_BRACKET_OPEN  = '<';
		public const char	SYMBOL_ANGLE_BRACKET_CLOSE = '>';
		public const char	SYMBOL_ROUND_BRACKET_OPEN  = '(';
		public const char	SYMBOL_ROUND_BRACKET_CLOSE	 = ')';
		public const char	SYMBOL_SQUARE_BRACKET_OPEN = '[';
		public const char	SYMBOL_SQUARE_BRACKET_CLOSE = ']';
		public const char	SYMBOL_BRACES_OPEN		 = '{';
		public const char	SYMBOL_BRACES_CLOSE  = '}';
		public const char	SYMBOL_AT				 = '@';
		public const char	SYMBOL_DOLLAR			 = '$';
		public const char	SYMBOL_COLON			 = ':';
		public const char	SYMBOL_EQUAL			 = '=';
		public const char	SYMBOL_TILDE			 ='~';
		public const char	SYMBOL_EXCLAMATION_MARK  = '!';
		public const char	SYMBOL_PLUS				 = '+';
		public const char	SYMBOL_MINUS			 = '-';
		public const char	SYMBOL_ASTERISK			 = '*';
		public const char	SYMBOL_SLASH			 = '/';
		public const char	SYMBOL_CIRCUMFLEX_ACCENT   = '^';
		public const char	SYMBOL_SHARP			   ='#';
		public const char	SYMBOL_PERCENT			 ='%';
		public const char	SYMBOL_AMPERSAND		 ='&';
		public const char	SYMBOL_QUOTATION_MARK	   = '"';
		public const char	SYMBOL_APOSTROPHE		   ='\'';
		public const char	SYMBOL_DOT				   ='.';
		public const char	SYMBOL_COMMA			   = ',';
		public const char	SYMBOL_BACKSLASH		   ='\\';
		public const char	SYMBOL_VERTICAL_LINE	   = '|';
		public const char	SYMBOL_UNDERSCOPE		   = '_';
		/// <summary>
		/// SYMBOL_PARAGRAPH and SYMBOL_QUESTION_MARK hold the same character.
		/// </summary>
		public const char	SYMBOL_PARAGRAPH		   = '?';
		public const char	SYMBOL_QUESTION_MARK	   = '?';

		private ETokenClass m_eTokenClass;
		private int			m_nTokenType;
		private string		m_sValue = "";

		public CToken()
		{
		}

		/// <summary>
		/// The type code becomes the class's numeric value and the text is cleared. EOL gives 9 and
		/// EOF gives 10, matching EndOfLine and EndOfFile, which IsCanAddMultiply in the factor
		/// parser checks.
		/// </summary>
		public void SetTokenClass(ETokenClass TokenClass)
		{
			m_eTokenClass = TokenClass;
			m_nTokenType = (int)TokenClass;
			m_sValue = "";
		}

		public int GetInteger(bool bHex)
		{
			int retVal = 0;
			if (TokenClass == ETokenClass.Number)
			{
				if (bHex != false)
				{
				  // HexNumber accepts hex digits without a "0x" prefix, and invalid text throws,
				  // unlike GetDouble.
				  retVal = int.Parse(Value, System.Globalization.NumberStyles.HexNumber);
				}
				else
				{
					retVal = int.Parse(Value, System.Globalization.NumberStyles.Integer);
				}
			}

			return retVal;
		}

		public double GetDouble()
		{
			double retVal = 0;

			if (TokenClass == ETokenClass.Number)
			{
				try
				{
					// The invariant culture makes '.' the decimal separator. A format error yields
					// NaN, which the factor parser reports as an invalid number.
					retVal = double.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					return double.NaN;
				}
			}

			return retVal;
		}

		public int GetInt()
		{
			int retVal = 0;
			if (TokenClass == ETokenClass.Number)
			{
				// Uses the current culture and throws on text that is not an integer, such as
				// "2.5".
				retVal = int.Parse(Value);
			}

			return retVal;
		}

		public char GetCharFromNumber(bool bHex)
		{
			char retVal ='\0';
           
			if (TokenClass == ETokenClass.Number)
			{
				int nTmp = 0;
				if (bHex == true)
				{
					nTmp = int.Parse(Value, System.Globalization.NumberStyles.HexNumber);
				}
				else
				{
					nTmp = int.Parse(Value, System.Globalization.NumberStyles.Integer);
				}
				// Only values below 256 are converted, so 65 gives 'A' and 300 gives '\0'.
				if (nTmp < 256)
				{
			  		retVal = (char)nTmp;
				}
			}

			return retVal;
		}

		public ETokenClass TokenClass
		{
			get { return m_eTokenClass; }
			set { m_eTokenClass = value; }
		}

		public int TokenType
		{
			get { return m_nTokenType; }
			set { m_nTokenType = value; }
		}

		public string Value
		{
			get { return m_sValue;}
			set { m_sValue = value;}
		}
	}
}
