using System.Drawing;
using System.Windows.Forms;

namespace FenbeTro {
    /// <summary>
    /// A rich text box that appends coloured text, as a log.
    /// </summary>
    public class RTextBox : RichTextBox {

        /// <summary>
        /// Appends the text at the end in the given colour.
        /// </summary>
        public void addText(string text, Color color) {
            SelectionStart = TextLength;
            SelectionLength = 0;
            SelectionColor = color;
            AppendText(text);
            SelectionColor = ForeColor;
        }
    }
}
