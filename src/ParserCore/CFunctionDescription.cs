/*
 * Holds a function's name, token type and parameter count. All three are set once by the
 * constructor and exposed through read-only properties.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    public class CFunctionDescription
    {
        private string m_sName;
        /// <summary>
        /// Stored exactly as given, with no range check, so a zero or negative count is kept
        /// unchanged.
        /// </summary>
        private int m_nParametersCount;
        private CSimpexToken.ETokenType m_Id;

        #region Constructors

        public CFunctionDescription(string sName, CSimpexToken.ETokenType Id, int ParameterCounts)
        {
            m_sName = sName;
            m_nParametersCount = ParameterCounts;
            m_Id = Id;
         }

        #endregion

        #region Properties

        public string Name
        {
            get { return (m_sName); }
        }

        public int ParametersCount
        {
            get { return (m_nParametersCount); }
        }

        public CSimpexToken.ETokenType Id
        {
            get { return (m_Id); }
        }

        #endregion
    }
}
