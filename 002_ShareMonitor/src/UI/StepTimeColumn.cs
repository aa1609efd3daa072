using System;

using System.Windows.Forms;
using System.Drawing;

namespace ShareMonitor.UI
{
  /// <summary>
  /// Column whose cell template must be a StepTimeCell; the setter rejects other cell types.
  /// </summary>
  public class StepTimeColumn : DataGridViewColumn
  {
    StepTimeCell cell = new StepTimeCell();

    public StepTimeColumn()
      : base(new StepTimeCell())
    {
    }

    public override DataGridViewCell CellTemplate
    {
      get
      {
        return base.CellTemplate;
      }
      set
      {
        // Ensure that the cell used for the template is a StepTimeCell.
        if ((value != null) &&
            !typeof(StepTimeCell).IsAssignableFrom(value.GetType()))
        {
          throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
        }
        base.CellTemplate = value;
      }
    }
  }

  /// <summary>
  /// Cell that shows a step time. The background and border are painted before the time text.
  /// </summary>
  public class StepTimeCell : DataGridViewCell
  {
    /// <summary>
    /// The picture box contained in this cell
    /// <summary>
    PictureBox m_pictureBox;

    public Boolean IsDisplayWaiting
    {
      set
      {
        m_isDisplayWaiting = value;
      }
      get
      {
        return m_isDisplayWaiting;
      }
    }

    Boolean m_isDisplayWaiting = false;

    public StepTimeCell()
      : base()
    {
      // The cell starts with 0 as its value, matching the int formatted value type.
      this.Value = int.Parse("0");
      m_pictureBox = new PictureBox();
    }

    /// <summary>
    /// override the clone function
    /// <summary>
    public override object Clone()
    {
      // The base creates the runtime type and copies the cell's style, tag and value.
      StepTimeCell progressCell = (StepTimeCell)base.Clone();
      progressCell.m_isDisplayWaiting = m_isDisplayWaiting;
      return progressCell;
    }

    /// <summary>
    /// override the formattedValueType, we should implement the formatting of individual cell
    /// <summary>
    public override Type FormattedValueType
    {
      get
      {
        return typeof(int);
      }
    }

    /// <summary>
    /// override the paint function, we should implement the painting of individual cell
    /// <summary>
    protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
      SolidBrush backBrush = new SolidBrush(cellStyle.BackColor);
      graphics.FillRectangle(backBrush, cellBounds);
      backBrush.Dispose();

      PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

      string time = String.Empty;
      try
      {
        // The formatted value is the int step time; a null formatted value shows no text.
        time = (null == formattedValue) ? String.Empty : formattedValue.ToString();
      }
      catch (Exception) { }

      Size txtSize = MeasureTextSize(graphics, time,
                                     cellStyle.Font, TextFormatFlags.Default);

      StringFormat stepTimeFormat = new StringFormat();
      stepTimeFormat.Trimming = StringTrimming.EllipsisWord;
      SolidBrush foreBrush = new SolidBrush(cellStyle.ForeColor);
      graphics.DrawString(time, cellStyle.Font, foreBrush,
          new Rectangle(new Point(cellBounds.X, cellBounds.Y + (cellBounds.Height - txtSize.Height) / 2 + 1), new Size(cellBounds.Width, txtSize.Height)), stepTimeFormat);
      foreBrush.Dispose();
      stepTimeFormat.Dispose();
    }
  }
}
