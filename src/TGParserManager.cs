/*
 * Keeps eight parallel slots keyed Expression1 to Expression8 in a lazily created shared instance,
 * each pairing a TGSimpexList, a TGExpressionParser and a TGSimpexExecutor built once in the
 * constructor. ParsingInputs loads one signal string as the sole input line of a slot's parser and
 * runs that slot's list Parse with its executor, parser and a fresh empty token. GetChildCounts
 * and GetRootNode then read the slot's resulting expression tree. The constructor is public, so an
 * instance built directly keeps its own slots apart from Instance.
 */
using System.Collections.Generic;
using static DalnoRel.Service.Parser.ParserCore.TraceEnum;



namespace DalnoRel.Service.Parser
{
    public class TGParserManager
    {
        /// <summary>
        /// Double-checked locking: the outer null test avoids the lock once the instance exists,
        /// and the inner test stops two threads that both passed the outer test from each building
        /// a manager.
        /// </summary>
        public static TGParserManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new TGParserManager();
                        }
                    }
                }
                return instance;
            }
        }

        public string scpi { get; set; }
        public string inputSignal { get; set; }

        public Dictionary<ExpressionEnum, TriggerParser.TGSimpexList> dicSimpleList { get; set; }

        public Dictionary<ExpressionEnum, TriggerParser.TGExpressionParser> dicParser { get; set; }

        public Dictionary<ExpressionEnum, TriggerParser.TGExecutor> dicExecutor { get; set; }

        public TriggerParser.TGSimpexList SimpexList { get; set; }


        public TGParserManager()
        {
            if (SimpexList == null) SimpexList = new TriggerParser.TGSimpexList();

            // Auto-properties start null inside the constructor, so this branch runs and fills all
            // three dictionaries with the same eight keys, which ParsingInputs looks up in each.
            if (dicSimpleList == null)
            {
                dicSimpleList = new Dictionary<ExpressionEnum, TriggerParser.TGSimpexList>();

                dicSimpleList.Add(ExpressionEnum.Expression1, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression2, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression3, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression4, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression5, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression6, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression7, new TriggerParser.TGSimpexList());
                dicSimpleList.Add(ExpressionEnum.Expression8, new TriggerParser.TGSimpexList());

                dicParser = new Dictionary<ExpressionEnum, TriggerParser.TGExpressionParser>();

                // Each parser starts with an empty input list that ParsingInputs refills, and all
                // eight receive the one mOutput list, already created by its field initializer
                // before this constructor body runs.
                dicParser.Add(ExpressionEnum.Expression1, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression2, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression3, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression4, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression5, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression6, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression7, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));
                
                dicParser.Add(ExpressionEnum.Expression8, new TriggerParser.TGExpressionParser(new List<string>(), mOutput));

                dicExecutor = new Dictionary<ExpressionEnum, TriggerParser.TGExecutor>();

                // Executors are kept for the manager's lifetime and reused by every ParsingInputs
                // call on their slot, so whatever they record persists between calls.
                dicExecutor.Add(ExpressionEnum.Expression1, new TGSimpexExecutor());

                dicExecutor.Add(ExpressionEnum.Expression2, new TGSimpexExecutor());

                dicExecutor.Add(ExpressionEnum.Expression3, new TGSimpexExecutor());

                dicExecutor.Add(ExpressionEnum.Expression4, new TGSimpexExecutor());

                dicExecutor.Add(ExpressionEnum.Expression5, new TGSimpexExecutor());

                dicExecutor.Add(ExpressionEnum.Expression6, new TGSimpexExecutor());
                
                dicExecutor.Add(ExpressionEnum.Expression7, new TGSimpexExecutor());
                
                dicExecutor.Add(ExpressionEnum.Expression8, new TGSimpexExecutor());
  

            }

        }

        public void ParsingInputs(ExpressionEnum expression, string inputSignal)
        {
            TriggerParser.TGToken pToken = null;

            // pToken was just set to null, so this always builds a fresh Empty token; it goes to
            // Parse by ref, so Parse may replace it.
            if (pToken == null)
                pToken = new TriggerParser.TGSimpexToken(TriggerParser.TGToken.DetailTokenType.Empty);   //Make a default empty token if not set by the user.

            // A key missing from dicSimpleList makes the call do nothing; a key missing only from
            // dicParser or dicExecutor leaves that argument null for Parse.
            if (dicSimpleList.ContainsKey(expression))
            {
                TriggerParser.TGExpressionParser Parser = null;
                TriggerParser.TGExecutor Executor = null;

                if (dicParser.ContainsKey(expression))
                {
                    Parser = dicParser[expression];

                    // Clearing first makes the latest signal the parser's only input line; without
                    // it, earlier signals would remain as extra lines.
                    Parser.Input.Clear();
                    Parser.Input.Add(inputSignal);
                }

                if (dicExecutor.ContainsKey(expression))
                {
                    Executor = dicExecutor[expression];
                }

                dicSimpleList[expression].ExpressionName = expression;

                dicSimpleList[expression].Parse(Executor, Parser, ref pToken);
            }
        }

        /// <summary>
        /// Returns 0 when the slot is missing or its Expession is null; otherwise counts only the
        /// root node's direct child tokens, not deeper descendants.
        /// </summary>
        public int GetChildCounts(ExpressionEnum expression)
        {
            int childCount = 0;

            if (
                dicSimpleList.ContainsKey(expression)
                && dicSimpleList[expression].Expession != null
                )
            {
                childCount = dicSimpleList[expression].Expession.RootNode.Childs.Count;
            }

            return childCount;
        }

        /// <summary>
        /// Uses the same guard as GetChildCounts, but yields null rather than 0 when there is
        /// nothing to return.
        /// </summary>
        public TriggerParser.TGExpressionNode GetRootNode(ExpressionEnum expression)
        {
            TriggerParser.TGExpressionNode rootNode = null;

            if (
                dicSimpleList.ContainsKey(expression)
                && dicSimpleList[expression].Expession != null)
            {
                rootNode = dicSimpleList[expression].Expession.RootNode;
            }

            return rootNode;
        }

        /// <summary>
        /// volatile makes the reference written inside the lock visible to threads that read it in
        /// the unlocked outer check.
        /// </summary>
        private static volatile TGParserManager instance;
        private static object syncRoot = new System.Object();

        private List<string> mOutput = new List<string>();
    }
}
