using ShareMonitor.Properties;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ShareMonitor.UI
{
  public partial class ProgressControl : UserControl
  {
    public int Percent
    {
      get
      {
        return m_percent;
      }
      set
      {
        if (value < 0)
        {
          m_percent = 0;
          return;
        }
        else if (value > 100)
        {
          m_percent = 100;
          return;
        }
        m_percent = value;
      }
    }
    
    public ShareMonitor.Data.StepStageType StepStage
    {
      set
      {
        m_stepStageType = value;
      }
      get
      {
        return m_stepStageType;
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

    private int m_percent;
    private ShareMonitor.Data.StepStageType m_stepStageType;
    private bool m_hasSTCPair = false;

    public ProgressControl()
    {
      InitializeComponent();
    }

    private void ProgressControl_MouseMove(object sender, MouseEventArgs e)
    {
      if ((Data.StepStageType.OpeningCentralFile == m_stepStageType) ||
          (Data.StepStageType.None == m_stepStageType))
        return;

      if ((Data.StepStageType.ReloadingLatest == m_stepStageType) ||
          (Data.StepStageType.ReloadingLatestUpdate == m_stepStageType))
      {
        if ((this.Width / 2 < e.X) && (e.X < this.Width))
        {
          m_toolTip.SetToolTip(this, Properties.Resources.UpdateLocalFile);
        }
        else
        {
          m_toolTip.SetToolTip(this, Properties.Resources.QueryChanges);
        }
      }
      else
      {
        if(true == m_hasSTCPair)
        {
          if ((4 * this.Width / 5 < e.X) && (e.X < this.Width))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.SaveChangesToCentral);
          }
          else if ((3 * this.Width / 5 < e.X) && (e.X < this.Width))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.STCpairBackUpCentral);
          }
          else if ((2 * this.Width / 5 < e.X))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.UpdateLocalFile);
          }
          else if ((this.Width / 5 < e.X))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.QueryChanges);
          }
          else
          {
            m_toolTip.SetToolTip(this, Properties.Resources.STCpairBackUpLocal);
          }
        }
        else
        {
          if ((2 * this.Width / 3 < e.X) && (e.X < this.Width))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.SaveChangesToCentral);
          }
          else if ((this.Width / 3 < e.X))
          {
            m_toolTip.SetToolTip(this, Properties.Resources.UpdateLocalFile);
          }
          else
          {
            m_toolTip.SetToolTip(this, Properties.Resources.QueryChanges);
          }
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if ((this.Width < 10) || (this.Height < 3) || (m_stepStageType == Data.StepStageType.None))
      {
        e.Graphics.FillRectangle(new SolidBrush(BackColor), e.ClipRectangle);
        return;
      }
      if (Data.StepStageType.Unknown == m_stepStageType)
      {
        return;
      }

      e.Graphics.FillRectangle(new SolidBrush(BackColor), e.ClipRectangle);
      double percent = 0;

      Boolean queryStage = false;
      Boolean updateStage = false;
      Color   barColor = Color.Lime;
      if (m_hasSTCPair)
      {
        switch (m_stepStageType)
        {
          case Data.StepStageType.BackUpLocal:
            {
              percent = (double)0.2 * (double)(m_percent / 100.0);
              break;
            }
          case Data.StepStageType.QueryingChanges:
            {
              percent = (double)0.2 * (1 + (double)(m_percent / 100.0));
              break;
            }
          case Data.StepStageType.UpdatingLocalFile:
            {
              percent = (double)0.2 * (2 + (double)(m_percent / 100.0));
              break;
            }
          case Data.StepStageType.BackUpCentral:
            {
              percent = (double)0.2 * (3 + (double)(m_percent / 100.0));
              break;
            }
          case Data.StepStageType.SavingChangesToCentral:
            {
              percent = (double)0.2 * (4 + (double)(m_percent / 100.0));
              break;
            }
          default:
            {
              percent = 0;
              break;
            }
        }
      }
      else
      {
        switch (m_stepStageType)
        {
          case Data.StepStageType.QueryingChanges:
            {
              percent = (double)1.0 / (double)3.0 * (double)(m_percent / 100.0);
              break;
            }
          case Data.StepStageType.UpdatingLocalFile:
            {
              percent = (double)1.0 / (double)3.0 * (1 + (double)(m_percent / 100.0));
              break;
            }
          case Data.StepStageType.SavingChangesToCentral:
            {
              percent = (double)1.0 / (double)3.0 * (2 + (double)(m_percent / 100.0));
              break;
            }
          default:
            {
              percent = 0;
              break;
            }
        }
      }

      switch (m_stepStageType)
      {
        case Data.StepStageType.None:
          {
            percent = 0;
            break;
          }
        case Data.StepStageType.SavingLocalFile:
          {
            queryStage = true;
            barColor = Color.LightSteelBlue;
            percent = (double)m_percent / 100.0;
            break;
          }
        case Data.StepStageType.OpeningCentralFile:
          {
            queryStage = true;
            percent = (double)m_percent / 100.0;
            break;
          }
        case Data.StepStageType.ReloadingLatest:
          {
            updateStage = true;
            percent = (double)m_percent / 100.0 * 0.5f;
            break;
          }
        case Data.StepStageType.ReloadingLatestUpdate:
          {
            updateStage = true;
            percent = (double)m_percent / 100.0 * 0.5f + 0.5f;
            break;
          }
        case Data.StepStageType.BackUpLocal:
          {
            break;
          }
        case Data.StepStageType.BackUpCentral:
          {
            break;
          }
      }
      // The bar, frame and dividers are laid out on the whole control, whatever part is repainted.
      Rectangle bounds = this.ClientRectangle;
      SolidBrush barBrush = new SolidBrush(barColor);
      Pen blackPen = new Pen(Color.Black);
      e.Graphics.FillRectangle(barBrush, new Rectangle(bounds.X + 1,
                                                       bounds.Y + 1,
                                                       (int)(bounds.Width * percent) - 2,
                                                       bounds.Height - 2));

      e.Graphics.DrawRectangle(blackPen, new Rectangle(bounds.Location,
                                             new Size(bounds.Size.Width - 1, bounds.Height - 1)));

      int stageCount = 0;
      if (updateStage)
      {
        stageCount = 2;
      }
      else if (queryStage)
      {
        stageCount = 1;
      }
      else if (m_hasSTCPair)
      {
        stageCount = 5;
      }
      else if (!m_hasSTCPair)
      {
        stageCount = 3;
      }
      for (int i = 1; i <= stageCount; i++)
      {
        e.Graphics.DrawLine(blackPen,
                            new Point(bounds.Location.X + (i - 1) * (bounds.Width / stageCount) - 1,
                                      bounds.Y),
                            new Point(bounds.Location.X + (i - 1) * (bounds.Width / stageCount) - 1,
                                      bounds.Y + bounds.Height));
      }

      barBrush.Dispose();
      blackPen.Dispose();

      base.OnPaint(e);
    }

    #region delegates
    public delegate void ChangeToolTipHandler(string toolTipString);
    #endregion
  }
}
