/*
 * The label of MultiPictureLabel: a Label with a transparent background, so that the pictures
 * behind it show through.
 */
using System.Drawing;
using System.Windows.Forms;

namespace gui.Controls
{
    public class TransparentLabel : Label
    {
        public TransparentLabel()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }
    }
}
