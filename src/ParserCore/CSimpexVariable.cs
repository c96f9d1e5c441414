/*
 * A named numeric value that a definition line registers with the executor; the value starts at 0.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
	public class CSimpexVariable
	{
		double		m_Value; 
		string		m_sName = "";


		public CSimpexVariable(string sName)
		{
			m_sName = sName;
		}

		public string Name { get { return m_sName;}}
		public double Value
		{ 
			get { return m_Value;  }
			set { m_Value = value; }
		}

	}
}
