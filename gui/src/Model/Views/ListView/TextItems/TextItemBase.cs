/*
 * Shortens a derived item's text, one character at a time, until it measures narrower than the
 * column width in its font.
 */
using System.Windows.Forms;
using System.Drawing;

namespace gui.Model.Views.ListView.TextItems
{
	internal abstract class TextItemBase
	{
		protected string _text = null;
		protected int _columnWidth;
		protected Font _font;

		protected void cutText()
		{
			if (TextRenderer.MeasureText(_text, _font).Width < _columnWidth)
				return;

			while (_text.Length > 0 && TextRenderer.MeasureText(_text, _font).Width >= _columnWidth)
				_text = _text.Substring(0, _text.Length - 1);

			// Three more characters make room for the dots, so a fitting prefix abcde becomes
			// ab...
			_text = string.Format("{0}...", _text.Substring(0, System.Math.Max(0, _text.Length - 3)));
		}
	}
}
