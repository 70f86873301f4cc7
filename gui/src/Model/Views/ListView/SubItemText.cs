/*
 * Builds a list sub-item showing a text item's text, read once at construction.
 */
using gui.Model.Views.ListView.TextItems;

namespace gui.Model.Views.ListView
{
	public class SubItemText : SubItemBase
	{
		protected SubItemText() {}

		public SubItemText(ITextItem itemText)
		{
			base.Text = itemText.Text;
		}
	}
}
