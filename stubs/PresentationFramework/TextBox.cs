// Stand-in for WPF: Mono has no PresentationFramework, and CSimpexExecutor holds a TextBox, so
// this assembly lets Mono load it. It holds only the members that ParserHelper.cs calls.

namespace System.Windows.Controls.Primitives
{
    public abstract class TextBoxBase
    {
        public string Text { get; set; } = "";

        public void AppendText(string textData)
        {
            Text += textData;
        }
    }
}

namespace System.Windows.Controls
{
    public class TextBox : Primitives.TextBoxBase
    {
    }
}
