/*
 * Provides a CExecutor whose WriteText appends text plus a CRLF line break to an optional WPF
 * TextBox, and a TGExecutor subclass that adds nothing of its own.
 */
using System.Windows.Controls;

using static DalnoRel.Service.Parser.ParserCore.TraceEnum;

namespace DalnoRel.Service.Parser
{
    public class CSimpexExecutor : ParserCore.CExecutor
    {
        private TextBox mOutput;

        public CSimpexExecutor(TextBox Output)
        {
            mOutput = Output;
        }

        public CSimpexExecutor()
        {
        }

        public override void WriteText(string sText)
        {
            // With the parameterless constructor, mOutput stays null and written text is dropped.
            if (mOutput != null)
            {
                mOutput.AppendText(sText);
                mOutput.AppendText("\r\n");
            }
        }  
    }

    public class TGSimpexExecutor : TriggerParser.TGExecutor
    {
        public TGSimpexExecutor()
        {

        }
    }


}
