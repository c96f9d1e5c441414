/*
 * Holds a name fixed at construction and a settable double value that starts at 0; TGSimpexList
 * uses only its Name.
 */
namespace DalnoRel.Service.Parser.TriggerParser
{
    public class TGSimpexVariable
    {
        private double m_Value = 0;
        private string m_sName = "";

        public TGSimpexVariable(string sName)
        {
            this.m_sName = sName;
        }

        public string Name
        {
            get {
                return m_sName;
            }
        }

        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
    }
}
