/*
 * Stand-in for GlacialList, a third-party list control that no registry serves. Written from its
 * callers alone and built on WinForms' own ListView: GLSubItem is a list cell with the members
 * that the gui's SubItemBase sets, and GlacialList is the list of rows that the main window shows.
 */
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
    public class GLSubItem : ListViewItem.ListViewSubItem
    {
        public bool Checked { get; set; }
        public bool ForceText { get; set; }
        public HorizontalAlignment ImageAlignment { get; set; }
        public int ImageIndex { get; set; }
    }

    public class GlacialList : ListView
    {
        public GlacialList()
        {
            View = View.Details;
            FullRowSelect = true;
            MultiSelect = false;
        }
    }
}
