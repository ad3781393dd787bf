// Stand-in for AurelienRibon.Ui.SyntaxHighlightBox (not served by NuGet here): a plain text box
// that keeps the chosen highlighter; it draws no colours.
using System.Collections.Generic;
using System.Windows.Controls;

namespace AurelienRibon.Ui.SyntaxHighlightBox
{
    public class SyntaxHighlightBox : TextBox
    {
        public Highlighter CurrentHighlighter { get; set; }
    }

    public class Highlighter
    {
    }

    public class HighlighterManager
    {
        public static HighlighterManager Instance { get; } = new HighlighterManager();

        public IDictionary<string, Highlighter> Highlighters { get; } = new Dictionary<string, Highlighter>
        {
            { "VHDL_CS", new Highlighter() },
            { "VHDL_VB", new Highlighter() },
        };
    }
}
