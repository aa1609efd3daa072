/*
 * Grid column and cell for a three-part text value: a symbol, a flag that adds an image, and a
 * message. STCWaitingColumn uses STCWaitingCell as its template and refuses other cell types. The
 * cell paints its background and border and then expects the formatted value to be a List<string>.
 * With exactly three entries it draws the symbol, an optional image and the message on one line.
 * With any other count it draws nothing more.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ShareMonitor.Properties;

namespace ShareMonitor.UI
{

  public class STCWaitingColumn : DataGridViewColumn
  {
    STCWaitingCell cell = new STCWaitingCell();

    public STCWaitingColumn()
      : base(new STCWaitingCell())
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
        // Ensure that the cell used for the template is a STCWaitingCell.
        if ((value != null) &&
            !typeof(STCWaitingCell).IsAssignableFrom(value.GetType()))
        {
          // Only non-null cells of another type are refused; null is passed on to the base.
          throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
        }
        base.CellTemplate = value;
      }
    }
  }

  public class STCWaitingCell : DataGridViewCell
  {
    public STCWaitingCell()
    {
      this.Value = int.Parse("0");
    }
    /// <summary>
    /// override the clone function
    /// <summary>
    public override object Clone()
    {
      // The base creates the runtime type and copies the cell's style, tag and value.
      return base.Clone();
    }

    /// <summary>
    /// override the formattedValueType, we should implement the formatting of individual cell
    /// <summary>
    public override Type FormattedValueType
    {
      get
      {
        return typeof(List<string>);
      }
    }

    /// <summary>
    /// override the paint function, we should implement the painting of individual cell
    /// <summary>
    protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
      graphics.FillRectangle(new SolidBrush(cellStyle.BackColor), cellBounds);
      PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

      StringFormat STCwaitingFormat = new StringFormat();

      STCwaitingFormat.Trimming = StringTrimming.EllipsisWord;
      STCwaitingFormat.FormatFlags = StringFormatFlags.NoWrap;

      // Precondition: the formatted value must be a List<string>, or this cast fails.
      List<String> displayText = (List<String>)formattedValue;

      if (3 == displayText.Count)
      {
        // An empty first entry draws only the message, across the whole cell and without an image.
        if (String.Empty == displayText[0])
        {
          // No symbol meeans error
          graphics.DrawString(displayText[2], cellStyle.Font, new SolidBrush(cellStyle.ForeColor), cellBounds, STCwaitingFormat);
          return;
        }
        else
        {
          graphics.DrawString(displayText[0], cellStyle.Font, new SolidBrush(cellStyle.ForeColor), cellBounds, STCwaitingFormat);

          // The measured width of the symbol decides where the square image starts, right after
          // the text.
          Size txtSize = MeasureTextSize(graphics, displayText[0], cellStyle.Font, TextFormatFlags.Default);
          Point imageStart = new Point(cellBounds.X + txtSize.Width, cellBounds.Y);
          // The image is a square two pixels smaller than the row height, for example 20 by 20 in
          // a 22-pixel row.
          Rectangle imageBound = new Rectangle(imageStart, new Size(cellBounds.Height - 2, cellBounds.Height - 2));

          // Only the exact lowercase string "true" draws the image. Its space is reserved either
          // way, so the message does not move.
          if (displayText[1].Equals("true"))
          {
            graphics.DrawImage(Resources.Accessing_File, imageBound);
          }

          Point textStart = new Point(imageBound.X + imageBound.Width + 5, imageBound.Y);
          // The message gets the width left after the symbol, the image and a 5-pixel gap, for
          // example 200 − 30 − 20 − 5 = 145 pixels. It is trimmed with an ellipsis and not
          // wrapped.
          Rectangle txtBound = new Rectangle(textStart, new Size(cellBounds.Width - txtSize.Width - imageBound.Width - 5, cellBounds.Height));

          graphics.DrawString(displayText[2], cellStyle.Font, new SolidBrush(cellStyle.ForeColor), txtBound, STCwaitingFormat);
        }

      }
    }
  }
}
