/*
 * Collects expression containers in a dictionary keyed by name, accepting a container only when
 * its name is new and remembering the last one accepted.
 */
using System.Collections.Generic;

namespace DalnoRel.Service.Parser.TriggerParser
{
    //=======================================================
    //Executor
    //=======================================================
    public class TGExecutor
    {
        public TGExecutor()
        {
        }

        public TGExpressionContainer LastExpression
        {
            get
            {
                return m_LastExpression;
            }
        }

        public bool IsExpressionPresent(string sName)
        {
            return m_Expession.ContainsKey(sName);
        }

        /// <summary>
        /// A duplicate name returns false and changes nothing, so the first container under a name
        /// is kept and LastExpression is not moved; a null Name makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public bool AddExpresion(TGExpressionContainer Expression)
        {
            bool bOk = false;

            if (!IsExpressionPresent(Expression.Name))
            {
                m_Expession.Add(Expression.Name, Expression);
                m_LastExpression = Expression;

                bOk = true;
            }

            return bOk;
        }

        /// <summary>
        /// Null until the first successful AddExpresion.
        /// </summary>
        private TGExpressionContainer m_LastExpression;
        private Dictionary<string, TGExpressionContainer> m_Expession = new Dictionary<string, TGExpressionContainer>();
    }
}
