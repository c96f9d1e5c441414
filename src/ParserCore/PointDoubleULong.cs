namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// A trace point with an unsigned integer value, handed on by ParserManager.TraceInput.
    /// </summary>
    public class PointDoubleULong
    {
    }
}
