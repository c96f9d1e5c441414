/*
 * Defines the expression tree model: an abstract node carrying child tokens, a node type, a
 * component ID, a delay time and an owner token, with a value node that stores a double and three
 * named nodes whose ReplaceData does nothing. A static TGFUNCTIONS table of TGFunctionDescription
 * entries links each function name to its token type and parameter count. On first use,
 * TGFunctionNode derives from that table a name-to-id array, which TGExpressionParser registers as
 * keywords, and an id-to-count map. TGExpressionContainer pairs a name with a root node and clears
 * that root's owner when it is set.
 */
using System;
using System.Collections.Generic;


namespace DalnoRel.Service.Parser.TriggerParser
{
    /// <summary>
    /// Childs, NodeType, NodeComponentID and DelayTime are all freely settable; only Owner is
    /// read-only, and it is changed solely by SetAsRootNode.
    /// </summary>
    public abstract class TGExpressionNode
    {
        /// <summary>
        /// Holds TGToken objects, not nodes; each node starts with its own empty list, and the
        /// setter swaps in the caller's list reference.
        /// </summary>
        public System.Collections.Generic.List<TGToken> Childs
        {
            get
            {
                return mChilds;
            }
            set
            {
                mChilds = value;
            }
        }


        public TGToken.DetailTokenType NodeType { get; set; }

        public int NodeComponentID { get; set; }

        public double DelayTime { get; set; }

        /// <summary>
        /// A root has no owning token, so this clears Owner; TGExpressionContainer.SetRoot calls it
        /// for each non-null root it is given.
        /// </summary>
        public virtual void SetAsRootNode()
        {
            m_Owner = null;
        }

        /// <summary>
        /// TGValueNode stores the given data as its Value, while TGVariableNode, TGFunctionNode and
        /// TGExpessionNode leave themselves unchanged.
        /// </summary>
        public abstract void ReplaceData(Double data);

        public TGToken Owner
        {
            get
            {
                return m_Owner;
            }
        }

        private TGToken m_Owner;
        private List<TGToken> mChilds = new System.Collections.Generic.List<TGToken>();
    }

    public class TGValueNode : TGExpressionNode
    {
        public TGValueNode(Double Value)
        {
            m_Value = Value;
        }

        /// <summary>
        /// Leaves Value at 0.0 until it is set or replaced.
        /// </summary>
        public TGValueNode()
        {
        }

        public Double Value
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

        /// <summary>
        /// Has the same effect as the Value setter.
        /// </summary>
        public override void ReplaceData(Double data)
        {
            m_Value = data;
        }

        private Double m_Value;
    }

    /// <summary>
    /// The name is fixed at construction and read-only; the constructor assigns the argument as
    /// given, so passing null gives a null Name.
    /// </summary>
    public abstract class TGNamedNode : TGExpressionNode
    {
        public TGNamedNode(string sName)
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

        private string m_sName = "";
    }

    public class TGVariableNode : TGNamedNode
    {
        public TGVariableNode(string sName)
            : base(sName)
        {
        }

    
        public override void ReplaceData(Double data)
        {

        }
    }

    /// <summary>
    /// Immutable description of one callable name: its text, the token type it maps to and how many
    /// parameters it takes.
    /// </summary>
    public class TGFunctionDescription
    {
        public TGFunctionDescription(string sName, TGToken.DetailTokenType Id, int ParameterCounts)
        {
            m_sName = sName;
            m_nParametersCount = ParameterCounts;
            m_Id = Id;
        }
        public string Name
        {
            get
            {
                return m_sName;
            }
        }
        public int ParametersCount
        {
            get
            {
                return m_nParametersCount;
            }
        }
        public TGToken.DetailTokenType Id
        {
            get
            {
                return m_Id;
            }
        }
        private string m_sName;
        private int m_nParametersCount;
        private TGToken.DetailTokenType m_Id;
    }

    public class TGFunctionNode : TGNamedNode
    {
        public TGFunctionNode(string sName, int Id)
            : base(sName)
        {
            m_nTGFunctionId = Id;
        }


        public override void ReplaceData(Double data)
        {

        }

        private Double Modulo(Double Quotient, Double Divisor)
        {
            return (Quotient - (Math.Floor(Quotient / Divisor) * Divisor));
        }

        /// <summary>
        /// Builds an id-to-parameter-count map from TGFUNCTIONS on the first call, then looks the
        /// id up; an id not in the table returns -1. Every entry shown has 0 parameters, so for
        /// example (int)InputSignalDigitalPin1 gives 0, while an unlisted id gives -1.
        /// </summary>
        public static int GetParametrsCount(int nFunctionId)
        {
            int nCount = -1;

            if (m_TGFunctionsMap == null)
            {
                m_TGFunctionsMap = new Dictionary<int, int>();

                foreach (TGFunctionDescription funcCont in TGFUNCTIONS)
                {
                    // If two entries share an id, the first one's parameter count is kept and
                    // later ones are skipped.
                    if (!m_TGFunctionsMap.ContainsKey((int)funcCont.Id))
                    {
                        m_TGFunctionsMap.Add((int)funcCont.Id, funcCont.ParametersCount);
                    }
                }
            }

            if (m_TGFunctionsMap.ContainsKey(nFunctionId))
            {
                nCount = m_TGFunctionsMap[nFunctionId];
            }

            return nCount;
        }

        /// <summary>
        /// On first read, the default ArraySegment has a null Array, which triggers building one
        /// (Name, (int)Id) pair per TGFUNCTIONS entry in table order; later reads return the same
        /// segment over the same array, so every caller shares it.
        /// </summary>
        public static ArraySegment<KeyValuePair<string, int>> Functions
        {
            get
            {
                if (m_TGFunctionsArray.Array == null)
                {
                    List<KeyValuePair<string, int>> listPairs = new List<KeyValuePair<string, int>>();

                    foreach (TGFunctionDescription funcCont in TGFUNCTIONS)
                    {
                        listPairs.Add(new KeyValuePair<string, int>(funcCont.Name, (int)funcCont.Id));
                    }

                    m_TGFunctionsArray = new ArraySegment<KeyValuePair<string, int>>(listPairs.ToArray());
                }

                return m_TGFunctionsArray;
            }
        }

        int m_nTGFunctionId;
        private static ArraySegment<KeyValuePair<string, int>> m_TGFunctionsArray;
        private static Random m_RandomClass = new Random();
        //In function, as all of they do have a different comportment we need to define them individualy
        //Only this table represents the link between the function name and the function's internal code.
        //Therefore NEVER USE the name, use the function code instead.

        private static TGFunctionDescription[] TGFUNCTIONS = new TGFunctionDescription[] 
            {
	                new TGFunctionDescription("Thr1",TGToken.DetailTokenType.InputSignalThreshold1,0),
	                new TGFunctionDescription("Thr2",TGToken.DetailTokenType.InputSignalThreshold2,0),
	                new TGFunctionDescription("Thr3",TGToken.DetailTokenType.InputSignalThreshold3,0),
	                new TGFunctionDescription("Thr4",TGToken.DetailTokenType.InputSignalThreshold4,0),
	                new TGFunctionDescription("WtgAcqTrig",TGToken.DetailTokenType.InputSignalWaitingAcqTrig,0),
                    new TGFunctionDescription("WtgTranTrig",TGToken.DetailTokenType.InputSignalWaitingTranTrig,0),
                    new TGFunctionDescription("AcqActive",TGToken.DetailTokenType.InputSignalInitiatedAcqActive,0),
	                new TGFunctionDescription("TranActive",TGToken.DetailTokenType.InputSignalInitiatedTranActive,0),
                    new TGFunctionDescription("AcqTrigIn",TGToken.DetailTokenType.InputSignalQualifiedAcqTrig,0),
	                new TGFunctionDescription("TranTrigIn",TGToken.DetailTokenType.InputSignalQualifiedTranTrig,0),    
	                new TGFunctionDescription("TranTrigOut",TGToken.DetailTokenType.InputSignalArbListTrigged,0),
	                new TGFunctionDescription("BusTrig",TGToken.DetailTokenType.InputSignalBusTrigged,0),
                    new TGFunctionDescription("DigPin1",TGToken.DetailTokenType.InputSignalDigitalPin1,0),
                    new TGFunctionDescription("DigPin2",TGToken.DetailTokenType.InputSignalDigitalPin2,0),
                    new TGFunctionDescription("DigPin3",TGToken.DetailTokenType.InputSignalDigitalPin3,0),
                    new TGFunctionDescription("DigPin4",TGToken.DetailTokenType.InputSignalDigitalPin4,0),
                    new TGFunctionDescription("DigPin5",TGToken.DetailTokenType.InputSignalDigitalPin5,0),
                    new TGFunctionDescription("DigPin6",TGToken.DetailTokenType.InputSignalDigitalPin6,0),
                    new TGFunctionDescription("DigPin7",TGToken.DetailTokenType.InputSignalDigitalPin7,0),
                    new TGFunctionDescription("OutpOn",TGToken.DetailTokenType.InputSignalStatusOutputOn,0),
                    new TGFunctionDescription("OutpOff",TGToken.DetailTokenType.InputSignalStatusOutputOff,0),
                    new TGFunctionDescription("OnC",TGToken.DetailTokenType.InputSignalStatusOutputStartOn,0),
                    new TGFunctionDescription("OffC",TGToken.DetailTokenType.InputSignalStatusOutputStartOff,0),
                    new TGFunctionDescription("OutpSettled",TGToken.DetailTokenType.InputSignalStatusOutputSettled,0),
                    new TGFunctionDescription("CV",TGToken.DetailTokenType.InputSignalStatusCV,0),
                    new TGFunctionDescription("CC",TGToken.DetailTokenType.InputSignalStatusCC,0),
                    new TGFunctionDescription("CL+",TGToken.DetailTokenType.InputSignalStatusCurrentLimitPlus,0),
                    new TGFunctionDescription("CL-",TGToken.DetailTokenType.InputSignalStatusCurrentLimitMinus,0),
                    new TGFunctionDescription("VL+",TGToken.DetailTokenType.InputSignalStatusVoltageLimitPlus,0),
                    new TGFunctionDescription("Prot",TGToken.DetailTokenType.InputSignalStatusProtection,0),
                    new TGFunctionDescription("OpenSense",TGToken.DetailTokenType.InputSignalStatusOpenSense,0)        	            
                };


        /// <summary>
        /// Null until GetParametrsCount first runs, then reused by every later call.
        /// </summary>
        private static Dictionary<int, int> m_TGFunctionsMap = null;
    }


    /// <summary>
    /// Same shape as TGVariableNode: a fixed name and a ReplaceData that ignores its argument.
    /// </summary>
    public class TGExpessionNode : TGNamedNode
    {
        public TGExpessionNode(string sName)
            : base(sName)
        {
        }

        public override void ReplaceData(Double data)
        {

        }
    }

    public class TGExpressionContainer
    {
        public TGExpressionNode Root
        {
            get
            {
                return m_Root;
            }
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        /// <summary>
        /// Null is accepted and clears Root without calling SetAsRootNode; replacing a root does
        /// not touch the previous root node.
        /// </summary>
        public void SetRoot(TGExpressionNode Root)
        {
            m_Root = Root;
            if (m_Root != null)
            {
                m_Root.SetAsRootNode();
            }
        }

        /// <summary>
        /// The name is set only here and cannot change afterwards; Root stays null until SetRoot.
        /// </summary>
        public TGExpressionContainer(string sName)
        {
            m_sName = sName;
        }

        private TGExpressionNode m_Root;
        private string m_sName = "";
    }
}
