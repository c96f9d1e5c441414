/*
 * Abstract base whose one Parse method takes an executor, a parser and the current token by
 * reference.
 */
namespace DalnoRel.Service.Parser.TriggerParser
{
    public abstract class TGParseObject
    {
        public TGParseObject()
        {
        }

        public abstract void Parse(TGExecutor Executor,TGExpressionParser Parser,ref TGToken Token);
    }
}
