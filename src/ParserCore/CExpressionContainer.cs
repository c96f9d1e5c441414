namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// This class is used for Rule and Expression contents
    /// </summary>
    public class CExpressionContainer
    {
        /// <summary>
        /// The tree is built bottom-up: each new operation becomes the root and takes the previous
        /// root as its left child.
        /// </summary>
        private CExpressionNode m_Root;

        private string m_sName = "";
        /// <summary>
        /// Nothing in this class sets the flag, so Calculate evaluates the tree on every call.
        /// </summary>
        private bool IsAlreadyCalculated = false;
        private double m_Value = 0;

        /// <summary>
        /// This construct is used create an expression
        /// </summary>
        /// <param name="sName">The name of the expression</param>
        public CExpressionContainer(string sName)
        {
            m_sName = sName;
        }

        /// <summary>
        /// This method is used to create the fisrt node of the expression from an existing node
        /// </summary>
        /// <param name="Root">the node to be added</param>
        public void SetRoot(CExpressionNode Root)
        {
            m_Root = Root;
            if (m_Root != null)
            {
                m_Root.SetAsRootNode();
            }
        }

        /// <summary>
        /// Returns the new operation so the caller can attach its right operand, e.g. "a" then Plus
        /// gives Plus(a, _).
        /// </summary>
        public CExpressionNode AddOperation(COperationNode.EOPERATION eOperation)
        {
            CExpressionNode OldRoot = m_Root;
            CExpressionNode NewRoot = new COperationNode(eOperation);
            NewRoot.AddLeft(OldRoot);
            m_Root = NewRoot;

            return (NewRoot);
        }

        /// <summary>
        /// This method is used to add a value
        /// </summary>
        /// <param name="Value">The value to be added</param>
        public void AddValue(double Value)
        {
            if (m_Root == null)
            {
                m_Root = new CValueNode(Value);
            }
            else
            {
                if (m_Root.Left == null)
                {
                    m_Root.AddLeft(new CValueNode(Value));
                }
                else
                {
                    m_Root.AddRight(new CValueNode(Value));
                }
            }
        }

        /// <summary>
        /// This method is used to add a variable
        /// </summary>
        /// <param name="sName">The name of the variable to be added</param>
        public void AddVariable(string sName)
        {
            if (m_Root == null)
            {
                m_Root = new CVariableNode(sName);
            }
            else
            {
                if (m_Root.Left == null)
                {
                    m_Root.AddLeft(new CVariableNode(sName));
                }
                else
                {
                    m_Root.AddRight(new CVariableNode(sName));
                }
            }
        }

        /// <summary>
        /// This method is used to calculate a node
        /// </summary>
        /// <returns>The value of the calculation</returns>
        public double Calculate(CExecutor Executor)
        {
            // On an empty expression the message is written and the last stored value, initially
            // 0, is returned.
            if (IsAlreadyCalculated == false)
            {
                if (m_Root != null)
                {
                    m_Value = m_Root.Calculate(Executor);
                }
                else
                {
                    Executor.WriteText("Wrong expression");
                }
            }
            return (m_Value);
        }

        /// <summary>
        /// Return the root node of the expression
        /// </summary>
        public CExpressionNode Root
        {
            get
            {
                return (m_Root);
            }
        }

        public void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            if ((IsAlreadyCalculated == false) && (m_Root != null))
            {
                m_Root.Statistic(Executor, ref formulaStatistic);
            }
        }

        public string ToString(CExecutor Executor)
        {
            string sValue = "";

            if (m_Root != null)
            {
                sValue = m_Root.ToString(Executor);
            }
            return (sValue);
        }

        /// <summary>
        /// Only a plain constant expression can be changed; any other root is left untouched. Root
        /// must not be null here.
        /// </summary>
        public void ChangeValue(double value)
        {
            if (Root.GetType() == typeof(CValueNode))
            {
                ((CValueNode)Root).Value = value;
            }
        }

        /// <summary>
        /// Passes the value down to the tree; the shown node types ignore it.
        /// </summary>
        public void ReplaceData(double value)
        {
            if(m_Root != null)
            {
                m_Root.ReplaceData(value);
            }
        }
        public string Name
        {
            get { return m_sName; }
        }
    }
}
