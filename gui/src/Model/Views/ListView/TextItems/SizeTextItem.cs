/*
 * Setting Text passes the value through Converter.convertToMBytes, then cuts the result to fit the
 * column width and font given at construction.
 */
using System.Drawing;
using gui.Util;

namespace gui.Model.Views.ListView.TextItems
{
	internal class SizeTextItem : TextItemBase, ITextItem
	{
		public string Text
		{
			get { return _text; }
			set
			{
				_text = Converter.convertToMBytes(value);
				cutText();
			}
		}

		protected SizeTextItem() {}

		public SizeTextItem(int columnWidth, Font font)
		{
			_columnWidth = columnWidth;
			_font = font;
		}
	}
}
