using System;
using System.Drawing;

namespace ImageCombo
{
  /// <summary>
  /// Item of ImageCombo: text with optional image, color and bold mark
  /// </summary>
  public class ImageComboItem
  {
    /// <summary>
    /// Initialize item with text only
    /// </summary>
    public ImageComboItem(String text)
    {
      Text = text;
    }

    public String Text { get; set; }

    /// <summary>
    /// Index of image in combo's ImageList, -1 for none
    /// </summary>
    public Int32 ImageIndex { get; set; } = -1;

    /// <summary>
    /// Text color, Transparent for combo's own color
    /// </summary>
    public Color ForeColor { get; set; } = Color.Transparent;

    /// <summary>
    /// Bold text
    /// </summary>
    public Boolean Mark { get; set; }

    /// <summary>
    /// Text shown by closed combo
    /// </summary>
    public override String ToString()
    {
      return Text;
    }
  }
}
