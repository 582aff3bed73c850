// Stand-in for the RichTextBoxWithHighlight control, which isn't here: a RichTextBox whose
// SelectionHighlightColor colours the background of the selected text.
namespace RichTextBoxWithHighlight
{
	public class RichTextBoxWithHighlight : System.Windows.Forms.RichTextBox
	{
		public System.Drawing.Color SelectionHighlightColor
		{
			get { return SelectionBackColor; }
			set { SelectionBackColor = value; }
		}
	}
}
