/*
 * List view cell text for a duration: setting Text turns a seconds string into padded hours,
 * minutes and seconds, then shortens it to fit the column.
 */
using System;
using System.Drawing;

namespace gui.Model.Views.ListView.TextItems
{
    class DurationTextItem : TextItemBase, ITextItem
    {
        protected DurationTextItem() { }

        public DurationTextItem(int columnWidth, Font font)
        {
            this._columnWidth = columnWidth;
            this._font = font;
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // For example, "3725" becomes "01:02:05", and a non-numeric value becomes null.
                this._text = gui.Util.Converter.convertDuration(value);
                cutText();
            }
        }
    }
}
