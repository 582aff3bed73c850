// Stand-in for the RichTextBoxWithHighlight control, which isn't here: a RichTextBox whose
// SelectionHighlightColor colours the background of the selected text. Mono's RichTextBox keeps
// SelectionBackColor without drawing it, so the colour also goes into the format of the selected text.
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RichTextBoxWithHighlight
{
	public class RichTextBoxWithHighlight : RichTextBox
	{
		private const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;

		public Color SelectionHighlightColor
		{
			get { return SelectionBackColor; }
			set
			{
				SelectionBackColor = value;
				object document = typeof(TextBoxBase).GetField("document", Inner).GetValue(this);
				object start = document.GetType().GetField("selection_start", Inner).GetValue(document);
				object end = document.GetType().GetField("selection_end", Inner).GetValue(document);
				FieldInfo line = start.GetType().GetField("line", Inner);
				FieldInfo pos = start.GetType().GetField("pos", Inner);
				MethodInfo formatText = document.GetType().GetMethod("FormatText", Inner);
				// Positions count from 1 there; 2 is FormatSpecified.BackColor.
				formatText.Invoke(document, new object[] { line.GetValue(start), (int)pos.GetValue(start) + 1, line.GetValue(end), (int)pos.GetValue(end) + 1,
					null, Color.Empty, value, System.Enum.ToObject(formatText.GetParameters()[7].ParameterType, 2) });
				Invalidate();
			}
		}
	}
}
