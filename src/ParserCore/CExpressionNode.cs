/*
 * Defines the binary tree nodes that a parsed expression is built from. Each node has optional
 * left and right children, and a back-link to its owner that is set when it is attached.
 * Subclasses compute their value against a CExecutor through Calculate, and also supply Statistic
 * and ReplaceData. CVariableNode looks up the named expression in the executor on every
 * evaluation. CArrayVariableNode copies one trace's points when it is constructed and returns the
 * Y value at the executor's ArrayIndex.
 */
using System.Collections.Generic;
using System.Windows;

namespace DalnoRel.Service.Parser.ParserCore
{
    public abstract class CExpressionNode
    {
        private CExpressionNode m_Left;
        private CExpressionNode m_Right;
        /// <summary>
        /// Back-link to the parent, set by AddLeft or AddRight on the parent and cleared by
        /// SetAsRootNode.
        /// </summary>
        private CExpressionNode m_Owner;

        public abstract double Calculate(CExecutor Executor);

        public abstract void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic);

        public abstract void ReplaceData(double data);

        public CExpressionNode()
        {
        }

        /// <summary>
        /// Replaces any existing right child. A null argument just empties the slot.
        /// </summary>
        public void AddRight(CExpressionNode Node)
        {
            m_Right = Node;

            if (Node != null)
                Node.m_Owner = this;
        }

        public void AddLeft(CExpressionNode Node)
        {
            m_Left = Node;

            if (Node != null)
                Node.m_Owner = this;
        }

        /// <summary>
        /// Clears only this node's owner link. Its children and their links stay as they are.
        /// </summary>
        public virtual void SetAsRootNode()
        {
            m_Owner = null;
        }

        /// <summary>
        /// An overload that takes the executor, separate from object.ToString. The base version
        /// returns fixed text.
        /// </summary>
        public virtual string ToString(CExecutor Executor)
        {
            return ("Base Node");
        }

        #region Properties

        public CExpressionNode Left
        {
            get { return (m_Left); }
        }

        public CExpressionNode Right
        {
            get { return (m_Right); }
        }

        public CExpressionNode Owner
        {
            get { return (m_Owner); }
        }

        #endregion

    }

    public abstract class CNamedNode : CExpressionNode
    {
        private string m_sName = "";

        public CNamedNode(string sName)
        {
            m_sName = sName;
        }

        #region Properties

        public string Name
        {
            get { return (m_sName); }
        }

        #endregion



    }

    public class CVariableNode : CNamedNode
    {
        public CVariableNode(string sName) : base(sName)
        {

        }

        public override double Calculate(CExecutor Executor)
        {
            // The named expression is looked up on every call, so re-registering a name changes
            // the result. For an unregistered name, GetExpression returns null and this call
            // throws NullReferenceException.
            return (Executor.GetExpression(Name).Calculate(Executor));
        }

        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {
            Executor.GetExpression(Name).Statistic(Executor, ref formulaStatistic);
        }

        public override string ToString(CExecutor Executor)
        {
            return (Name);
        }

        /// <summary>
        /// Nothing is stored here to replace, because the value always comes from the referenced
        /// expression.
        /// </summary>
        public override void ReplaceData(double data)
        {
            // do nothing.
        }

    }

    public class CArrayVariableNode : CExpressionNode
    {
        private string m_sName = "";
        /// <summary>
        /// Holds exactly one entry, keyed by the trace id that GetTraceID gives for the name.
        /// </summary>
        private Dictionary<TraceEnum.eTraceId, List<Point>> traceDatas = new Dictionary<TraceEnum.eTraceId, List<Point>>();

        /// <summary>
        /// Copies dataPoints into a new list, so later changes to the caller's list are not seen.
        /// All four cases copy the same way; the name only picks the key. dataPoints must be
        /// non-null.
        /// </summary>
        public CArrayVariableNode(string sName, List<Point> dataPoints)
        {
            m_sName = sName;
            List<Point> data = new List<Point>();

            TraceEnum.eTraceId id = GetTraceID(m_sName);
            switch (id)
            {
                case TraceEnum.eTraceId.V1:
                    foreach (Point p in dataPoints)
                    {
                        data.Add(p);
                    }
                    break;

                case TraceEnum.eTraceId.V2:
                    foreach (Point p in dataPoints)
                    {
                        data.Add(p);
                    }
                    break;

                case TraceEnum.eTraceId.V3:
                    foreach (Point p in dataPoints)
                    {
                        data.Add(p);
                    }
                    break;

                case TraceEnum.eTraceId.V4:
                    foreach (Point p in dataPoints)
                    {
                        data.Add(p);
                    }
                    break;
            }

            traceDatas.Add(id, data);
        }

        /// <summary>
        /// Any name other than the four listed maps to V1, so "A_V7@" gives V1.
        /// </summary>
        private TraceEnum.eTraceId GetTraceID(string sName)
        {
            TraceEnum.eTraceId id = TraceEnum.eTraceId.V1;
            switch (sName)
            {
                case "A_V1@":
                    id = TraceEnum.eTraceId.V1;
                    break;

                case "A_V2@":
                    id = TraceEnum.eTraceId.V2;
                    break;

                case "A_V3@":
                    id = TraceEnum.eTraceId.V3;
                    break;

                case "A_V4@":
                    id = TraceEnum.eTraceId.V4;
                    break;
            }

            return id;
        }
        

        public override double Calculate(CExecutor Executor)
        {
            List<Point> data = null;

            // This mapping matches GetTraceID, including the default to V1, so it looks up the
            // same key the constructor stored.
            switch (m_sName)
            {
                case "A_V1@":
                default:
                    if (traceDatas.ContainsKey(TraceEnum.eTraceId.V1))
                    {
                        data = traceDatas[TraceEnum.eTraceId.V1];
                    }
                    break;

                case "A_V2@":
                    if (traceDatas.ContainsKey(TraceEnum.eTraceId.V2))
                    {
                        data = traceDatas[TraceEnum.eTraceId.V2];
                    }
                    break;

                case "A_V3@":
                    if (traceDatas.ContainsKey(TraceEnum.eTraceId.V3))
                    {
                        data = traceDatas[TraceEnum.eTraceId.V3];
                    }
                    break;

                case "A_V4@":
                    if (traceDatas.ContainsKey(TraceEnum.eTraceId.V4))
                    {
                        data = traceDatas[TraceEnum.eTraceId.V4];
                    }
                    break;
            }

            if (data == null)
            {
                return 0;
            }
            else
            {
                // Only Y is used, at the executor's index. Example: points (0, 1.5) and (1, 2.5)
                // with ArrayIndex 1 give 2.5. An index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return (data[Executor.ArrayIndex].Y);
            }
        }

        /// <summary>
        /// Array nodes add nothing to the statistic.
        /// </summary>
        public override void Statistic(CExecutor Executor, ref FormulaStatistic formulaStatistic)
        {

        }

        public override void ReplaceData(double data)
        {
            // do nothing.
        }

    }
}
