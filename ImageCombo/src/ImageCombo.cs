using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageCombo
{
  /// <summary>
  /// Some customization of owner draw combobox with images
  /// </summary>
  public class ImageCombo : ComboBox
  {
    /// <summary>
    /// Object-constant for addition to item index (for header)
    /// </summary>
    private const Int32 ADDITION = 1;

    /// <summary>
    /// Padding of image
    /// </summary>
    private Int32 _x, _y;

    /// <summary>
    /// Background color
    /// </summary>
    private Color _realBackColor;

    /// <summary>
    /// Selection color
    /// </summary>
    private Color _realSelectionColor;

    public Color RealBackColor
    {
      get { return _realBackColor; }
      set { _realBackColor = value; }
    }

    public Color RealSelectionColor
    {
      get { return _realSelectionColor; }
      set { _realSelectionColor = value; }
    }

    /// <summary>
    /// Object of ImageList
    /// </summary>
    private ImageList imgs = new ImageList();

    /// <summary>
    /// Initialize object of combo box
    /// </summary>
    public ImageCombo(Color realBackColor, Color realSelectionColor)
    {
      //Set draw mode
      DrawMode = DrawMode.OwnerDrawFixed;

      _realSelectionColor = realSelectionColor;
      _realBackColor = realBackColor;
    }

    /// <summary>
    /// Object of ImageList
    /// </summary>
    public ImageList ImageList
    {
      get
      {
        return imgs;
      }
      set
      {
        imgs = value;
        calcPadding();
      }
    }

    /// <summary>
    /// Calculate padding
    /// </summary>
    protected void calcPadding()
    {
      //Check images
      if (imgs == null || imgs.Images.Count <= 0) return;

      //Check all images
      for (Int32 i = 1; i < imgs.Images.Count; i++)
        if (imgs.Images[0].Width != imgs.Images[i].Width ||
          imgs.Images[0].Height != imgs.Images[i].Height)
          return;

      //Check size
      if (imgs.Images[0].Height > ItemHeight) return;

      //Calculate padding
      _x = (ItemHeight - imgs.Images[0].Height) / 2 + 1;
      _y = _x + 1;
    }

    /// <summary>
    /// Draw items
    /// </summary>
    /// <param name="ev">Args</param>
    protected override void OnDrawItem(DrawItemEventArgs ev)
    {
      MyDrawItemEventArgs drawItemEventArgs = new MyDrawItemEventArgs(ev.Graphics, ev.Font, ev.Bounds,
        ev.Index, ev.State, Color.Black, Color.LightGray);

      drawItemEventArgs.RealBackColor = _realBackColor;
      drawItemEventArgs.RealSelectionColor = _realSelectionColor;

      drawItemEventArgs.DrawBackground();

      //If item is header we draw only text
      if (drawItemEventArgs.Index < 0)
      {
        using (SolidBrush brush = new SolidBrush(drawItemEventArgs.ForeColor))
          drawItemEventArgs.Graphics.DrawString(Text, drawItemEventArgs.Font,
            brush,
            drawItemEventArgs.Bounds.Left + imgs.ImageSize.Width,
            drawItemEventArgs.Bounds.Top);
        return;
      }

      ImageComboItem item;
      Color cColor;
      Font cFont;

      //Check item type
      if (Items[drawItemEventArgs.Index].GetType() == typeof(ImageComboItem))
      {
        //Cast to ImageComboItem
        item = (ImageComboItem)Items[drawItemEventArgs.Index];

        //Set options for this item
        cColor = (item.ForeColor == Color.FromKnownColor(KnownColor.Transparent)) ?
          drawItemEventArgs.ForeColor : item.ForeColor;
        cFont = item.Mark ? new Font(drawItemEventArgs.Font, FontStyle.Bold) :
          drawItemEventArgs.Font;

        //If image index is vaild
        if (item.ImageIndex != -1)
        {
          //Draw image
          ImageList.Draw(drawItemEventArgs.Graphics, drawItemEventArgs.Bounds.Left + _x,
            drawItemEventArgs.Bounds.Top + _y, item.ImageIndex);

          //Draw text and 1 pixel for padding
          using (SolidBrush brush = new SolidBrush(cColor))
            drawItemEventArgs.Graphics.DrawString(item.Text, cFont,
              brush,
              drawItemEventArgs.Bounds.Left + imgs.ImageSize.Width + _x,
              drawItemEventArgs.Bounds.Top + _y);
        }
        else
          //Draw text for default position
          using (SolidBrush brush = new SolidBrush(cColor))
            drawItemEventArgs.Graphics.DrawString(item.Text, cFont,
              brush,
              drawItemEventArgs.Bounds.Left + imgs.ImageSize.Width,
              drawItemEventArgs.Bounds.Top);

        //The bold font was made for this item alone
        if (item.Mark) cFont.Dispose();
      }
      else
        //Draw text
        using (SolidBrush brush = new SolidBrush(drawItemEventArgs.ForeColor))
          drawItemEventArgs.Graphics.DrawString(Items[drawItemEventArgs.Index].ToString(),
            drawItemEventArgs.Font,
            brush,
            drawItemEventArgs.Bounds.Left + imgs.ImageSize.Width,
            drawItemEventArgs.Bounds.Top);
    }
  }

  /// <summary>
  /// Advanced args of event
  /// </summary>
  internal class MyDrawItemEventArgs : DrawItemEventArgs
  {
    public MyDrawItemEventArgs(Graphics g, Font font,
      Rectangle r, int i, DrawItemState s) :
      base(g, font, r, i, s)
    {
      // At this point, I don't have to do anything more.
    }

    public MyDrawItemEventArgs(Graphics g, Font font,
      Rectangle r, int i, DrawItemState s, Color c, Color cc) :
      base(g, font, r, i, s, c, cc)
    {
      // At this point, I don't have to do anything more.
    }

    public Color RealBackColor
    {
      get;
      set;
    }

    public Color RealSelectionColor
    {
      get;
      set;
    }

    public override void DrawBackground()
    {
      if ((State & DrawItemState.Selected) > 0)
      {
        using (SolidBrush sb = new SolidBrush(RealSelectionColor))
        {
          Graphics.FillRectangle(sb, Bounds);
        }
      }
      else
      {
        using (SolidBrush sb = new SolidBrush(RealBackColor))
        {
          Graphics.FillRectangle(sb, Bounds);
        }
      }
    }
  }
}
