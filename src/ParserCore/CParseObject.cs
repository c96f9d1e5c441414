/*
 * Base type for objects that parse themselves from the expression parser's tokens.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    public abstract class CParseObject
    {
        public abstract void Parse(CExecutor Executor, CExpressionParser Parser, ref CToken Token);
    }
}
