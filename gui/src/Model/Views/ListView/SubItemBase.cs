/*
 * Gives each list sub-item built on it the same starting look: unchecked, black text, no back
 * color set, image aligned left.
 */
using GlacialComponents.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace gui.Model.Views.ListView
{
	public class SubItemBase : GLSubItem
	{
		public SubItemBase()
		{
			base.BackColor = Color.Empty;
			base.Checked = false;
			base.ForceText = false;
			base.ForeColor = Color.Black;
			base.ImageAlignment = HorizontalAlignment.Left;
			base.ImageIndex = -1;
		}
	}
}
