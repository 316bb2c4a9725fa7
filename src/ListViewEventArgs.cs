/*
 * Carries the data for drawing and measuring owner-drawn list items. DrawItemEventArgs exposes the
 * graphics surface, font, bounds, index, state and background color as read-only values.
 * MeasureItemEventArgs exposes the graphics, index and width, and its height is the one value a
 * handler can write back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
  #region DrawItemEventArgs Class
  public class DrawItemEventArgs : EventArgs
  {
    private Color backColor;
    private Font font;
    private int index;
    private Graphics graphics;
    private Rectangle rect;
    private DrawItemState state;

    public Color BackColor
    {
      get { return backColor; }
    }
    public Font Font
    {
      get { return font; }
    }
    public int Index
    {
      get { return index; }
    }
    public Graphics Graphics
    {
      get { return graphics; }
    }
    public Rectangle Rect
    {
      get { return rect; }
    }
    public DrawItemState State
    {
      get { return state; }
    }

    public DrawItemEventArgs(Graphics graphics, Font font, Rectangle rect, int index, 
      DrawItemState state, Color backColor)
    {
      this.graphics = graphics;
      this.font = font;
      this.rect = rect;
      this.index = index;
      this.state = state;
      this.backColor = backColor;
    }

    /// <summary>
    /// Only a State exactly equal to Selected is filled with SystemColors.Control; every other
    /// state uses BackColor. The brush is disposed by the using block after each fill.
    /// </summary>
    public virtual void DrawBackground()
    {
      using (Brush fillBrush = new SolidBrush((State == DrawItemState.Selected) ? SystemColors.Control : BackColor))
      {
        Graphics.FillRectangle(fillBrush, Rect);
      }
    }
  }
  #endregion

  #region MeasureItemEventArgs Class
  public class MeasureItemEventArgs : EventArgs
  {

    private int index;
    private int itemHeight;
    private int itemWidth;
    private Graphics graphics;

    public int Index
    {
      get
      {
        return index;
      }
    }

    public int ItemWidth
    {
      get
      {
        return itemWidth;
      }
    }

    /// <summary>
    /// This is the only writable member of either class, so a handler reports the measured height
    /// through the same args object it was given.
    /// </summary>
    public int ItemHeight
    {
      get
      {
        return itemHeight;
      }
      set
      {
        itemHeight = value;
      }
    }

    public Graphics Graphics
    {
      get
      {
        return graphics;
      }
    }

    /// <summary>
    /// ItemHeight keeps its default of zero until a handler sets it.
    /// </summary>
    public MeasureItemEventArgs(Graphics graphics, int index, int itemWidth)
    {
      this.graphics = graphics;
      this.index = index;
      this.itemWidth = itemWidth;
    }

  #endregion
  }
}
