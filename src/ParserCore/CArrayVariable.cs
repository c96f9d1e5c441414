using System.Linq;

namespace DalnoRel.Service.Parser.ParserCore
{
    // The CArrayVariable class defines an object used to return information from the CExpressionParser
    // to the Parse methods of the individual operator classes.
    public class CArrayVariable : CParseObject
    {
        private int m_IndexValue;
	    private string m_sName="";

        // constructor
	    public CArrayVariable() 
        {
        }

	    /// <summary>
	    /// Name is fixed at construction; the parameterless form leaves it empty.
	    /// </summary>
	    public CArrayVariable(string sName)
	    {
            m_sName = sName;
	    }

        public string Name
        {
            get
            {
                return m_sName;
            }
        }

	    public int IndexValue
        {
            get
            {
                return m_IndexValue;
            }
            set
            {
                m_IndexValue = value;
            }
        }

        /// <summary>
        /// Only reads the token class; neither the token nor the parser state changes.
        /// </summary>
        public override void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token)                
	    {
		    _ = Token.TokenClass;
	    }

    };
}
