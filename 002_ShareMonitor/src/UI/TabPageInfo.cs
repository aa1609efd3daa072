/*
 * Holds the state of one tab for a sharing link: the tab page, the link, the last and backup STC
 * time spans, the outdated and drawn flags, the tab tooltip and a history dialog. Every property
 * is a plain get/set pass-through with no validation. The constructor fills all of them except the
 * backup time span and the dialog.
 */
using System;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Properties;

namespace ShareMonitor.UI
{
  public class TabPageInfo
  {
    /// <summary>
    /// These field initializers are replaced by the constructor's arguments.
    /// </summary>
    TabPage m_tabPage = new TabPage();

    public TabPage TabPage
    {
      get
      {
        return m_tabPage;
      }
      set
      {
        m_tabPage = value;
      }
    }
    SharingLink m_link = new SharingLink();

    public SharingLink Link
    {
      get
      {
        return m_link;
      }
      set
      {
        m_link = value;
      }
    }

    TimeSpan m_lastSTCTimeSpan = TimeSpan.Zero;

    public TimeSpan LastSTCTimeSpan
    {
      get
      {
        return m_lastSTCTimeSpan;
      }
      set
      {
        m_lastSTCTimeSpan = value;
      }
    }

    TimeSpan m_backUpLastSTCTimeSpan = TimeSpan.Zero;

    public TimeSpan BackUpLastSTCTimeSpan
    {
      get
      {
        return m_backUpLastSTCTimeSpan;
      }
      set
      {
        m_backUpLastSTCTimeSpan = value;
      }
    }

    Boolean m_isOutDated = false;

    public Boolean IsOutDated
    {
      get
      {
        return m_isOutDated;
      }
      set
      {
        m_isOutDated = value;
      }
    }

    Boolean m_isDrew = false;

    public Boolean IsDrew
    {
      get
      {
        return m_isDrew;
      }
      set
      {
        m_isDrew = value;
      }
    }

    String m_fileTabToolTip = string.Empty;

    public String FileTabToolTip
    {
      get
      {
        return m_fileTabToolTip;
      }
      set
      {
        m_fileTabToolTip = value;
      }
    }

    /// <summary>
    /// Null until a history dialog is assigned; the constructor does not set it.
    /// </summary>
    HistoryDlg m_historyDlg = null;

    public HistoryDlg HistoryDlg
    {
      get
      {
        return m_historyDlg;
      }
      set
      {
        m_historyDlg = value;
      }
    }

    public TabPageInfo(TabPage tabPage, SharingLink link, TimeSpan timeSpan, Boolean isOutOfDate, String fileTabToolTip)
    {
      this.m_tabPage    = tabPage;
      // The passed tab page itself is changed: its automatic scrolling is turned off.
      this.m_tabPage.AutoScroll = false;
      this.m_link       = link;
      this.m_lastSTCTimeSpan = timeSpan;
      this.m_isOutDated = isOutOfDate;
      this.m_fileTabToolTip = fileTabToolTip;
    }
  }
}
