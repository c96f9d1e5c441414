/*
 * Holds a named range as a minimum, a maximum and a step. The three values are plain settable
 * doubles with no checks between them, so a minimum above the maximum or a zero step is stored as
 * given. The name can be set only through the constructor.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
    public class CRangeVariable : CParseObject
    {
        double m_MinValue, m_MaxValue, m_Step;
        /// <summary>
        /// Stays empty when the parameterless constructor is used, since Name has no setter.
        /// </summary>
        string m_sName = "";

        public CRangeVariable()
        {

        }

        public CRangeVariable(String sName)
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

        public double MinValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
            }
        }

        public double MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
            }
        }

        public double Step
        {
            get
            {
                return m_Step;
            }
            set
            {
                m_Step = value;
            }
        }

        public override void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token)
        {
            switch (Token.TokenClass)
            {
                case CToken.ETokenClass.Ident:
                    break;
            }
        }
    }
}
