/*
 * Token subclass whose constructor only sets DetailToken to the given type.
 */
namespace DalnoRel.Service.Parser.TriggerParser
{
    public class TGSimpexToken : TGToken
    {
        public TGSimpexToken(TGToken.DetailTokenType type)
        {
            DetailToken = type;
        }

    }
}
