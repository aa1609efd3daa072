/*
 * A DataGridView cell that shows a DateTime as text and paints itself: it fills the background,
 * draws the border, then draws the string. FormattedValueType tells the grid to pass a DateTime as
 * the formatted value. Paint unboxes that value and formats it through Utility.GetDateTimeString.
 * It draws the text vertically centred, in selection colours when the cell is selected. Clone
 * returns a fresh instance of the cell's runtime type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;


namespace ShareMonitor.UI
{
  public class DateTimeCell: DataGridViewCell
  {
    
    private string m_dateTime = String.Empty;
    
    public DateTimeCell()
    {

    }

    /// <summary>
    /// Builds the copy from the runtime type, so a subclass clones as itself. A derived type needs
    /// a public parameterless constructor for Activator.CreateInstance.
    /// </summary>
    public override object Clone()
    {
      DateTimeCell newcell;
      Type type = this.GetType();
      if (type == (new DateTimeCell()).GetType())
      {
        newcell = new DateTimeCell();
      }
      else
      {
        newcell = (DateTimeCell)Activator.CreateInstance(type);
      }
      base.Clone();
      
      return newcell;
    }
      
    /// <summary>
    /// Because this is DateTime, Paint can unbox formattedValue directly. A null value makes that
    /// unboxing cast throw.
    /// </summary>
    public override Type FormattedValueType
    {
      get
      {
        return (typeof(DateTime));
      }
    }


    protected override void Paint(System.Drawing.Graphics graphics,
             System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds,
             int rowIndex, DataGridViewElementStates cellState, object value,
             object formattedValue,string errorText,
             DataGridViewCellStyle cellStyle,
             DataGridViewAdvancedBorderStyle advancedBorderStyle,
             DataGridViewPaintParts paintParts)
    {

      // Replaces the style's font with Arial 8.25pt on every paint. The measurement and the
      // drawing below both use it.
      cellStyle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.GraphicsUnit.Point);

      Brush hatch;
      Brush hatchFont;
      
      if (Selected)
      {
        hatch = new SolidBrush(cellStyle.SelectionBackColor);
        hatchFont = new SolidBrush(cellStyle.SelectionForeColor);
      }
      else
      {
        hatch = new SolidBrush(cellStyle.BackColor);
        hatchFont = new SolidBrush(cellStyle.ForeColor);
      }

      // The background covers the whole cellBounds and is painted before the border, so the border
      // stays visible.
      graphics.FillRectangle(hatch, cellBounds);

      this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

      #region Share monitor code

      string dateTime = Utility.GetDateTimeString((DateTime)formattedValue);
      Size size = DataGridViewCell.MeasureTextSize(graphics, dateTime, cellStyle.Font, TextFormatFlags.Default);

      StringFormat format = new StringFormat();
      format.Trimming = StringTrimming.EllipsisWord;

      // Centres the text vertically, plus one pixel. For Y=100, Height=22 and a text height of 14,
      // the top is 100+(22-14)/2+1=105. Text wider than the cell is cut at a word boundary with an
      // ellipsis.
      graphics.DrawString(dateTime, cellStyle.Font, hatchFont,
        new Rectangle(new Point(cellBounds.X, (cellBounds.Y + (cellBounds.Height - size.Height) / 2) + 1)
           , new Size(cellBounds.Width, size.Height)), format);

      #endregion

    }
  }
}
