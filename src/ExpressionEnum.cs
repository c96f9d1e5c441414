namespace DalnoRel.Service.Parser
{
    /// <summary>
    /// The eight trigger-expression slots of TGParserManager.
    /// </summary>
    public enum ExpressionEnum
    {
        Expression1,
        Expression2,
        Expression3,
        Expression4,
        Expression5,
        Expression6,
        Expression7,
        Expression8
    }
}
