namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// A reduced copy of a trace's points, handed on by ParserManager.TraceInput.
    /// </summary>
    public class ReducedPoints
    {
    }
}
