/*
 * Shows a progress value in a grid cell by hosting a ProgressControl in the grid's Controls
 * collection and moving it over the cell on each paint. The cell value is the percent. SetValue
 * copies it, together with the stage and the STC-pair flag, into the hosted control and refreshes
 * it. Paint fills the cell background and border, adds the control to the grid the first time, and
 * places it across the middle half of the cell's height at 100 pixels wide.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

namespace ShareMonitor.UI
{
  public class ProgressCell : DataGridViewCell
  {
    /// <summary>
    /// The progress bar control containing in this cell
    /// <summary>
    private ProgressControl m_progressControl;
    private Data.StepStageType m_stepStage;
    private bool               m_hasSTCPair;

    /// <summary>
    /// The maximum progress bar width 
    /// <summary>
    private const int MaxProcessBarWidth = 100;

    /// <summary>
    /// The progress percentage
    /// <summary>
    private int m_percent;

    public override object DefaultNewRowValue
    {
      get
      {
        // New rows get a boxed int 0, the same type the constructor stores as the value.
        if (null == base.DefaultNewRowValue)
        {
          return int.Parse("0");
        }
        else
        {
          return base.DefaultNewRowValue;
        }
      }
    }

    /// <summary>
    /// The stage type property
    /// <summary>
    public Data.StepStageType StepStage
    {
      set
      {
        // Unknown is ignored, so the previous stage stays and SetValue keeps pushing it to the
        // control.
        if (Data.StepStageType.Unknown != value)
        {
          m_stepStage = value;
        }
      }
      get
      {
        return m_stepStage;
      }
    }

    public bool HasSTCPair
    {
      set
      {
        m_hasSTCPair = value;
      }
      get
      {
        return m_hasSTCPair;
      }
    }

    /// <summary>
    /// Constructor
    /// <summary>
    public ProgressCell()
      : base()
    {
      this.Value = int.Parse("0");
      // Each cell owns one ProgressControl, and clones get their own from this constructor; it
      // joins the grid only in Paint.
      m_progressControl = new ProgressControl();
    }

    public void RemoveProgressControl()
    {
      // Takes the hosted control off the grid; the cell must still be attached to a DataGridView.
      this.DataGridView.Controls.Remove(m_progressControl);
    }

    /// <summary>
    /// override the clone function
    /// <summary>
    public override object Clone()
    {
      // The base creates the runtime type and copies the cell's style, tag and value.
      ProgressCell progressCell = (ProgressCell)base.Clone();
      // The hosted control is not copied; the clone takes over only the fields that SetValue and
      // Paint push into its own control.
      progressCell.m_stepStage = m_stepStage;
      progressCell.m_hasSTCPair = m_hasSTCPair;
      progressCell.m_percent = m_percent;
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
    /// Set percent value to the cell's value
    /// <summary>
    protected override bool SetValue(int rowIndex, object value)
    {
      bool ret = true;
      try
      {
        // The base result is what the method returns. If the value is not an int, the cast below
        // throws after the base has stored it, and the empty catch absorbs it.
        ret = base.SetValue(rowIndex, value);
        m_percent = (int)value;
        {
          // The control is updated only once a real stage has been set; until then the percent
          // waits for the next Paint.
          if ((null != m_progressControl) && (Data.StepStageType.Unknown != m_stepStage))
          {
            m_progressControl.StepStage = m_stepStage;
            m_progressControl.HasSTCPair = m_hasSTCPair;
            m_progressControl.Percent = m_percent;
            m_progressControl.Refresh();
          }
        }
      }
      catch (Exception)
      {
      }
      return ret;
    }

    /// <summary>
    /// override the paint function, we should implement the painting of individual cell
    /// <summary>
    protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
      using (SolidBrush backBrush = new SolidBrush(cellStyle.BackColor))
        graphics.FillRectangle(backBrush, cellBounds);

      PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

      if (null == m_progressControl)
        return;

      m_progressControl.Visible = true;
      // Both branches size the control to 100 pixels by half the cell height and place it a
      // quarter of the height down. For example, a 22-pixel row gives y + 5 and a height of 11.
      if (DataGridView.Controls.Contains(m_progressControl))
      {
        m_progressControl.Location = new System.Drawing.Point(cellBounds.X,
                                                              cellBounds.Y + (int)(cellBounds.Height * 0.25f));
        m_progressControl.Size = new System.Drawing.Size(MaxProcessBarWidth,
                                                         cellBounds.Height / 2);
        m_progressControl.Percent = m_percent;
        m_progressControl.BackColor = cellStyle.BackColor;
        m_progressControl.StepStage = m_stepStage;
      }
      else
      {
        m_progressControl.Location = new System.Drawing.Point(cellBounds.X,
                                                              cellBounds.Y + (int)(cellBounds.Height * 0.25f));
        m_progressControl.Size = new System.Drawing.Size(MaxProcessBarWidth,
                                                         cellBounds.Height / 2);
        m_progressControl.Visible = true;
        m_progressControl.Name = "WorkSharingMonitor";
        m_progressControl.Percent = m_percent;
        m_progressControl.BackColor = cellStyle.BackColor;
        m_progressControl.StepStage = m_stepStage;

        // The control is added only while the grid does not yet contain it, so later paints take
        // the branch above and just move it.
        DataGridView.Controls.Add(m_progressControl);
      }

      // Repaints the hosted control immediately with the values just pushed.
      m_progressControl.Refresh();
    }
  }
}
