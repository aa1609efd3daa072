/*
 * Shows, inside a collapsible panel, one tab per SharingLink and a grid of that link's sessions
 * and running central-access actions. A single grid and a single file-info panel are shared, and
 * they are moved into whichever tab is selected. Tabs are added, renamed and removed through
 * m_tabPageInfoList, which is kept sorted by tab text and then copied into the tab control, so
 * list positions and tab indices match. Redraw rebuilds the grid from a link's SessionHeadDic, and
 * UpdateData then applies changed sessions and accesses. While it does so, m_rowIndexCentral and
 * m_rowIndexLocal split the rows into an action block, a central-session block and a local-session
 * block, and the header counters, last-save labels and history dialogs are refreshed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Properties;
using DrawingColor = System.Drawing.Color;
using DrawingGraphics = System.Drawing.Graphics;
using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingSize = System.Drawing.Size;
using WinFormsControl = System.Windows.Forms.Control;
using WinFormsLabel = System.Windows.Forms.Label;
using File = System.IO.File;
using Path = System.IO.Path;

namespace ShareMonitor.UI
{
    /// <summary>
    /// Builds on CollapsibleControl: it supplies MinimumExpandedHeight and DefaultExpandedHeight,
    /// swaps the collapse icon in OnStateSwitched, and calls Expand(false) when the tab count moves
    /// between zero and non-zero so the base control can apply the new minimum height.
    /// </summary>
    public class CentralAccessPanel : CollapsibleControl
    {
        /// <summary>
        /// Captures the designer layout before any tab exists. The size differences and natural
        /// label widths measured here are later used to resize the grid and the info panel relative
        /// to the tab control, and to decide when the info labels must be ellipsized or hidden.
        /// </summary>
        public CentralAccessPanel()
        {
            InitializeComponent();

            m_labelNoRevitSession.Text = Resources.StrReadingSlog;
            // Centres the label over the tab control. For example, a tab control at (0,20) sized
            // 400x200 with a 100x20 label gives (0+200-50, 20+100-10) = (150,110).
            // SetRevitSessionPanel and ChangeNoRevitSessionText repeat the same formula.
            m_labelNoRevitSession.Location = new DrawingPoint(m_tabControl.Location.X + m_tabControl.Size.Width / 2 - m_labelNoRevitSession.Size.Width / 2,
                                                              m_tabControl.Location.Y + m_tabControl.Size.Height / 2 - m_labelNoRevitSession.Size.Height / 2);

            // Stores how much smaller the grid is than the tab control. SetRevitSessionPanel and
            // OnStateSwitched subtract this difference, together with the grid's own location, to
            // keep the grid's margins after the tab control resizes.
            m_dataGridViewDiffSize = new Size(m_tabControl.Width - m_dataGridView.Width, m_tabControl.Height - m_dataGridView.Height);
            // TabControl_SizeChanged subtracts this width difference so the info panel keeps its
            // right margin as the tab control grows or shrinks.
            m_upPanelDiffWidth = m_tabControl.Width - m_panel.Width;

            // Natural, un-ellipsized widths of the four info labels. ProcessLable compares them
            // with the space left in m_panel. Redraw, SetLastSTCTimeSpan and
            // LabelLastSave_SizeChanged re-measure them whenever the text changes.
            m_lengthLabelCentralFile = m_labelCentralFile.Width;
            m_lengthLabelCentralFileName = m_labelCentralFileValue.Width;
            m_lengthLabelLastSave = m_labelLastSave.Width;
            m_lengthLabelLastSaveTime = m_labelLastSaveTime.Width;
            UpdateMinimumExpandedHeight();

        }

        #region Constant
        /// <summary>
        /// Column positions in m_dataGridView. They match the order of Columns.AddRange in
        /// InitializeComponent: user, action, centralAccessId, progress, stepAndTime, LastSTCTime.
        /// Reordering the columns without changing these constants would put values into the wrong
        /// cells.
        /// </summary>
        private const int IndexUser = 0;
        private const int IndexAction = 1;
        private const int IndexUId = 2;
        private const int IndexProgress = 3;
        private const int IndexStepAndTime = 4;
        private const int IndexLastCATime = 5;

        private const int DefaultTimeColWidth = 193;
        /// <summary>
        /// The out-of-date icon is drawn 16x16 inside an 18-pixel area at the right end of a tab.
        /// TabControl_MouseMove uses the same 18-pixel strip as the hit area for the list of users
        /// who saved.
        /// </summary>
        private const int WidthPictureBox = 16;
        private const int LenghtOutOfDateIcon = 18;
        #endregion

        #region Event
        /// <summary>
        /// Raised by TabControl_Selected with the ID of the newly selected link, or -1 if no list
        /// entry matches the selected tab. The handler is expected to call Redraw/UpdateData for
        /// that link.
        /// </summary>
        public delegate void ReDrawCentralAccessHandler(long redrawSharingLinkId);
        public event ReDrawCentralAccessHandler ReDrawCentralAccess;
        #endregion

        #region Private Member variables
        /// <summary>
        /// Set once in the constructor; zero until then.
        /// </summary>
        private DrawingSize m_dataGridViewDiffSize = new DrawingSize();
        private int m_upPanelDiffWidth = 0;

        private int m_lengthLabelCentralFile = 0;
        private int m_lengthLabelCentralFileName = 0;
        private int m_lengthLabelLastSave = 0;
        private int m_lengthLabelLastSaveTime = 0;

        /// <summary>
        /// Header counts for the current user's running open, save and reload actions. Each is
        /// raised at most once per session UId, tracked in the matching UId list below. They are
        /// shown by SetHeaderPanel and reset on tab change, on GrayRow, and when the last tab is
        /// removed.
        /// </summary>
        private int m_numberOpenFile = 0;
        private int m_numberSTC = 0;
        private int m_numberRL = 0;
        /// <summary>
        /// UIds already counted in the matching counter. They stop one session from being counted
        /// twice while its action reports progress repeatedly, and let the completion branch of
        /// SetActionNumber decrement only what was counted.
        /// </summary>
        private List<string> m_rlSessionUidList = new List<string>();
        private List<string> m_ocfSessionUidList = new List<string>();
        private List<string> m_stcSessionUidList = new List<string>();

        /// <summary>
        /// Last mouse point handled by TabControl_MouseMove; a move event at the same point is
        /// ignored.
        /// </summary>
        DrawingPoint m_preMousePoint = new DrawingPoint();
        /// <summary>
        /// Set on MouseHover and cleared on MouseLeave and MouseDown, so tab tooltips are only
        /// computed after the pointer has rested on the tab strip.
        /// </summary>
        private bool m_isHovering = false;
        /// <summary>
        /// When true and exactly one tab exists, TabControl_DrawItem widens that tab to fit its
        /// bold text instead of painting. SetTabPageSize sets it back to true each time the count
        /// drops to one.
        /// </summary>
        private bool m_isFirst = true;
        /// <summary>
        /// Decides whether ProcessUpPanel lays out the last-save labels. SetLastSTCTimeSpan sets it
        /// from the span, and a finished action in UpdateAction turns it on.
        /// </summary>
        private bool m_isShowLastTimeSpan = false;

        /// <summary>
        /// Row boundaries in the grid. Rows [0, m_rowIndexCentral) hold actions in progress. Rows
        /// [m_rowIndexCentral, m_rowIndexLocal) hold sessions working in central. Rows from
        /// m_rowIndexLocal onward hold local sessions. Every insert or remove must shift these
        /// values, or later inserts land in the wrong block.
        /// </summary>
        private int m_rowIndexLocal = 0;
        private int m_rowIndexCentral = 0;

        /// <summary>
        /// The link whose sessions the grid currently shows. It is set by Redraw and cleared when
        /// its tab is removed while selected; GrayRow, ChangeRowStyle, SetHeaderPanelEmpty and the
        /// history button check it.
        /// </summary>
        private SharingLink m_currentLink = null;
        /// <summary>
        /// One entry per tab, sorted case-insensitively by tab text. The tab control's pages are
        /// rebuilt from this list in the same order, so TabControl_MouseMove can index it with a
        /// tab index.
        /// </summary>
        private List<TabPageInfo> m_tabPageInfoList = new List<TabPageInfo>();
        /// <summary>
        /// History dialog shown when no link is current; it is re-created only after it has been
        /// disposed.
        /// </summary>
        private HistoryDlg m_emptyHistoryDlg = null;

        /// <summary>
        /// Cached result of GetMinimumHeight, returned by MinimumExpandedHeight.
        /// </summary>
        private int m_minimumExpandedHeight = 0;
        /// <summary>
        /// Tab count seen at the last zero/non-zero change, so UpdateMinimumExpandedHeight
        /// re-expands only when that state flips.
        /// </summary>
        private int m_cachedTabCount;
        #endregion

        #region Event Handler

        /// <summary>
        /// The event is cast to MouseEventArgs so that only a left-button click toggles the
        /// collapsed state.
        /// </summary>
        private void PictureBoxCollapse_Click(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Left)
            {
                SwitchState();
            }
        }
        #endregion

        #region Public Function
        public int GetHeaderHight()
        {
            return m_panelHeader.Height;
        }
        /// <summary>
        /// With at least one tab the minimum height is a fixed value chosen by whether the DPI is
        /// 96 (114) or not (120). With no tabs it falls back to the base CollapsedHeight.
        /// </summary>
        public int GetMinimumHeight()
        {

            if (m_tabControl.TabCount > 0)
            {
                if (CommonSetting.DPINumber == 96)
                {
                    return 114;
                }
                return 120;
            }
            return CollapsedHeight;
        }
        /// <summary>
        /// Disposes the current image before replacing it, so every call must pass a new Image
        /// instance that the picture box then owns.
        /// </summary>
        public void LoadImage(Image image)
        {
            m_pictureBoxCollapse.Image.Dispose();

            m_pictureBoxCollapse.Image = image;
        }
        /// <summary>
        /// Creates a tab for link, inserts it in sorted position and selects it; the shared grid
        /// and panel move into the new page. The control is hidden while the pages are rebuilt and
        /// shown again before the minimum height is recomputed.
        /// </summary>
        public TabPage AddTabPage(SharingLink link)
        {
            Visible = false;
            // Both tooltips are cleared because the page set and tab bounds are about to change.
            m_toolTipCentralName.RemoveAll();
            m_toolTipUpdate.RemoveAll();


            TabPage newTabPage = new TabPage();
            newTabPage.SuspendLayout();

            m_tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_dataGridView.Visible = true;

            // Adding the shared grid and panel to the new page takes them out of whatever page
            // held them before.
            newTabPage.Controls.Add(m_dataGridView);
            newTabPage.Controls.Add(m_panel);

            newTabPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            newTabPage.Location = new DrawingPoint(3, 16);
            newTabPage.Name = "tabPage";
            newTabPage.Size = new DrawingSize(800, 200);


            int temporaryCount = m_tabControl.TabCount;
            // The first tab sets the shared CommonSetting flags that say a tab exists and that the
            // tab set changed.
            if (temporaryCount == 0)
            {
                CommonSetting.HasTabPage = true;
                CommonSetting.IsTagpageChanged = true;
                temporaryCount = 1;
            }
            int newTabWidth = (m_tabControl.Width - 50) / (temporaryCount + 1);
            if (newTabWidth < 1)
                newTabWidth = 1;

            // Hides the "no session" label and shows the tab control with the grid resized.
            SetRevitSessionPanel(false);

            AddAndSortTabPage(ref newTabPage, link);
            // Runs after the insert so the new entry is found and the tab repainted if the link is
            // already out of date.
            UpdateOutOfDateIcon(link);

            newTabPage.ResumeLayout(false);
            Visible = true;

            // May call Expand(false) when this was the first tab.
            UpdateMinimumExpandedHeight();

            return newTabPage;
        }
        /// <summary>
        /// Recomputes the text of every existing tab, since renumbering elsewhere may have changed
        /// it. It then inserts a new TabPageInfo at its sorted place, rebuilds the tab control from
        /// the list, selects the new page and redraws the grid for link.
        /// </summary>
        private void AddAndSortTabPage(ref TabPage newTabPage, SharingLink link)
        {
            string fileTabToolTip = SetTabPageText(ref newTabPage, link);
            // Stays at Count - 1 only when the list is empty. That gives -1, which is turned into
            // 0 below.
            int insertIndex = m_tabPageInfoList.Count - 1;

            for (int i = 0; i < m_tabPageInfoList.Count; i++)
            {
                TabPageInfo pageInfo = m_tabPageInfoList[i];
                TabPage tabPage = pageInfo.TabPage;
                pageInfo.FileTabToolTip = SetTabPageText(ref tabPage, pageInfo.Link);
                pageInfo.TabPage = tabPage;

                // Case-insensitive search for the first existing tab whose text sorts after the
                // new one. For example, with "b" and "d" and a new "c", i=0 sets insertIndex to 1
                // and i=1 breaks at 1. If no tab sorts after it, insertIndex ends at Count and the
                // page is appended.
                if (string.Compare(newTabPage.Text, pageInfo.TabPage.Text, true) < 0)
                {
                    insertIndex = i;
                    break;
                }
                insertIndex = i + 1;
            }
            if (-1 == insertIndex)
            {
                insertIndex = 0;
            }

            TimeSpan lastSTCTimeSpan = TimeSpan.Zero;
            // A link with no recorded save gets a zero span, which SetLastSTCTimeSpan treats as
            // "hide the last-save labels". Otherwise the span is the time elapsed since
            // LastSTCTime.
            if (DateTime.MinValue == link.LastSTCTime)
            {
                lastSTCTimeSpan = TimeSpan.Zero;
            }
            else
            {
                lastSTCTimeSpan = DateTime.Now - link.LastSTCTime;
            }

            m_tabPageInfoList.Insert(insertIndex, new TabPageInfo(newTabPage, link, lastSTCTimeSpan, link.IsOutDated, fileTabToolTip));

            // Clearing and re-adding all pages keeps the tab control's order equal to the list
            // order.
            m_tabControl.Controls.Clear();

            foreach (TabPageInfo item in m_tabPageInfoList)
            {
                m_tabControl.Controls.Add(item.TabPage);
            }

            // The grid and panel are re-parented again after the rebuild, and selection is set.
            // Any exception here is swallowed so that Redraw still runs.
            try
            {
                newTabPage.Controls.Add(m_dataGridView);
                newTabPage.Controls.Add(m_panel);
                m_tabControl.SelectedTab = newTabPage;
            }
            catch (Exception)
            {
            }

            Redraw(link);
            // Tab widths depend on the new tab count.
            SetTabPageSize();
        }
        /// <summary>
        /// Re-sorts the tab for a link whose file changed: its entry is taken out, the
        /// duplicate-name numbering is adjusted, the text is recomputed, and it is reinserted.
        /// Clearing IsDrew means a later UpdateOutOfDateIcon on an out-of-date link will refresh
        /// the tab control. A link ID that has no tab is ignored.
        /// </summary>
        public void RenameTabPage(SharingLink link)
        {
            int idIndex = -1;

            for (int i = 0; i < m_tabPageInfoList.Count; ++i)
            {
                TabPageInfo tabPageInfo = m_tabPageInfoList[i];

                if (tabPageInfo.Link.ID == link.ID)
                {
                    idIndex = i;
                    tabPageInfo.IsDrew = false;
                    tabPageInfo.IsOutDated = link.IsOutDated;
                    break;
                }
            }

            if (-1 == idIndex)
            {
                return;
            }
            else
            {
                TabPageInfo tabPageInfo = m_tabPageInfoList[idIndex];
                TabPage tabPage = tabPageInfo.TabPage;


                // The entry is removed before AdjustTabName so the renamed tab is not counted
                // among the tabs that share its old or new file name.
                m_tabPageInfoList.RemoveAt(idIndex);

                AdjustTabName(tabPageInfo.Link, ref link);

                tabPageInfo.FileTabToolTip = SetTabPageText(ref tabPage, link);
                tabPageInfo.TabPage = tabPage;

                int insertIndex = -1;

                // Same sorted-insert search as AddAndSortTabPage; an empty list leaves -1, which
                // becomes 0.
                for (int i = 0; i < m_tabPageInfoList.Count; i++)
                {
                    if (string.Compare(tabPage.Text, m_tabPageInfoList[i].TabPage.Text, true) < 0)
                    {
                        insertIndex = i;
                        break;
                    }
                    else
                    {
                        insertIndex = i + 1;
                    }
                }
                if (-1 == insertIndex)
                {
                    insertIndex = 0;
                }

                m_tabPageInfoList.Insert(insertIndex, tabPageInfo);

                m_tabControl.Controls.Clear();

                foreach (TabPageInfo item in m_tabPageInfoList)
                {
                    m_tabControl.Controls.Add(item.TabPage);
                }

                // Selecting the tab raises TabControl_Selected, which in turn raises
                // ReDrawCentralAccess.
                m_tabControl.SelectedTab = tabPageInfo.TabPage;

                Redraw(link);

            }
        }
        /// <summary>
        /// Keeps the "(n)" numbers unique among tabs whose local file names match
        /// case-insensitively. Tabs that shared the old name and had a higher index move down by
        /// one. A lone survivor loses its number, set to 0. The renamed link gets 0 if no tab
        /// shares its new name, 2 if one does (that tab becomes 1), and n+1 if n already do.
        /// </summary>
        private void AdjustTabName(SharingLink deletedLink, ref SharingLink addedLink)
        {
            string deletedFileName = Path.GetFileName(deletedLink.OldLocalFile);
            string addedFileName = Path.GetFileName(addedLink.LocalFile);
            string fileName = string.Empty;
            int firstDeletedIndex = 0;
            int firstAddedIndex = 0;
            int deletedCount = 0;
            int addedCount = 0;

            // One pass collects counts and the first match for both the old and the new name, and
            // renumbers old-name tabs with a higher index as it goes.
            for (int i = 0; i < m_tabPageInfoList.Count; i++)
            {
                fileName = Path.GetFileName(m_tabPageInfoList[i].Link.LocalFile);

                if (string.Compare(fileName, deletedFileName, true) == 0)
                {
                    deletedCount++;
                    if (m_tabPageInfoList[i].Link.FileNameIndex > deletedLink.FileNameIndex)
                    {
                        m_tabPageInfoList[i].Link.FileNameIndex--;
                        TabPage tabPage = m_tabPageInfoList[i].TabPage;
                        m_tabPageInfoList[i].FileTabToolTip = SetTabPageText(ref tabPage, m_tabPageInfoList[i].Link);
                        m_tabPageInfoList[i].TabPage = tabPage;
                    }
                    if (1 == deletedCount)
                    {
                        firstDeletedIndex = i;
                    }
                }

                if (string.Compare(fileName, addedFileName, true) == 0)
                {
                    addedCount++;
                    if (1 == addedCount)
                    {
                        firstAddedIndex = i;
                    }
                }
            }

            // For example, "a.rvt (1)" and "a.rvt (2)": after (1) is renamed away, (2) first drops
            // to 1 in the loop, then is reset here to 0, so it shows as plain "a.rvt".
            if (1 == deletedCount)
            {
                m_tabPageInfoList[firstDeletedIndex].Link.FileNameIndex = 0;
                TabPage tabPage = m_tabPageInfoList[firstDeletedIndex].TabPage;
                m_tabPageInfoList[firstDeletedIndex].FileTabToolTip = SetTabPageText(ref tabPage, m_tabPageInfoList[firstDeletedIndex].Link);
                m_tabPageInfoList[firstDeletedIndex].TabPage = tabPage;
            }

            if (addedCount == 0)
            {
                addedLink.FileNameIndex = 0;
                return;
            }

            // With exactly one existing tab named like the new file, that tab is numbered 1 and
            // the renamed link 2, so both get a visible number.
            if (1 == addedCount)
            {
                m_tabPageInfoList[firstAddedIndex].Link.FileNameIndex = 1;
                TabPage tabPage = m_tabPageInfoList[firstAddedIndex].TabPage;
                m_tabPageInfoList[firstAddedIndex].FileTabToolTip = SetTabPageText(ref tabPage, m_tabPageInfoList[firstAddedIndex].Link);
                m_tabPageInfoList[firstAddedIndex].TabPage = tabPage;
                addedLink.FileNameIndex = 2;
                return;
            }

            // For example, tabs numbered 1 and 2 already present give addedCount 2, so the renamed
            // link becomes 3.
            if (1 < addedCount)
            {
                addedLink.FileNameIndex = addedCount + 1;
            }
        }
        /// <summary>
        /// Formats the tab text as the file name plus DotRVT, an optional bracketed FileNameIndex
        /// when above 0, and a bracketed Local or Central label. The label depends on whether the
        /// link has a local file. It returns that text plus a new line and the file's directory,
        /// for use as the tab tooltip.
        /// </summary>
        private string SetTabPageText(ref TabPage tabPage, SharingLink link)
        {
            string fileName = string.Empty;
            string location = string.Empty;
            string directory = string.Empty;
            string tabText = string.Empty;

            // A link without a local file is shown by its central file's name and directory.
            if (string.Empty == link.LocalFile)
            {
                location = Resources.Central;
                fileName = Path.GetFileNameWithoutExtension(link.CentralFile);
                directory = Path.GetDirectoryName(link.CentralFile);
                tabText = fileName + Resources.DotRVT + Resources.Blank + Resources.BracketLeft + location + Resources.BracketRight;
            }
            else
            {
                location = Resources.Local;
                fileName = Path.GetFileNameWithoutExtension(link.LocalFile);
                directory = Path.GetDirectoryName(link.LocalFile);
            }

            if (link.FileNameIndex > 0)
            {
                tabText = fileName + Resources.DotRVT + Resources.Blank + Resources.BracketLeft + link.FileNameIndex.ToString() + Resources.BracketRight
                    + Resources.Blank + Resources.BracketLeft + location + Resources.BracketRight;
            }
            else
            {
                tabText = fileName + Resources.DotRVT + Resources.Blank + Resources.BracketLeft + location + Resources.BracketRight;
            }

            tabPage.Text = tabText;
            tabPage.BorderStyle = BorderStyle.None;
            tabPage.BackColor = SystemColors.Control;
            tabPage.AutoScroll = true;

            return tabText + "\r\n" + directory;
        }
        /// <summary>
        /// Removes the tab of the link with this ID, refreshes all remaining tab texts, and resets
        /// the header counters when no tabs remain. Removing the selected tab forgets the current
        /// link.
        /// </summary>
        public void RemoveTabPage(long id)
        {
            Visible = false;

            TabPage delTabPage = null;
            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                if (id == pageInfo.Link.ID)
                {
                    delTabPage = pageInfo.TabPage;
                    // The break right after Remove stops the enumeration before it can advance
                    // over the changed list.
                    m_tabPageInfoList.Remove(pageInfo);
                    break;
                }
            }
            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                TabPage tabPage = pageInfo.TabPage;
                pageInfo.FileTabToolTip = SetTabPageText(ref tabPage, pageInfo.Link);
                pageInfo.TabPage = tabPage;
            }

            if (null != delTabPage)
            {
                if (m_tabControl.SelectedTab == delTabPage)
                {
                    m_currentLink = null;
                }
                m_tabControl.Controls.Remove(delTabPage);
            }

            // With no tabs left, the shared flag is cleared and the header status text becomes
            // empty, since all counters are zero.
            if (m_tabControl.TabCount == 0)
            {
                CommonSetting.HasTabPage = false;
                m_numberOpenFile = 0;
                m_numberSTC = 0;
                m_numberRL = 0;
                SetHeaderPanel();
            }

            Visible = true;

            SetTabPageSize();

            m_tabControl.Refresh();

            UpdateMinimumExpandedHeight();
        }
        /// <summary>
        /// Moves the session row with the access's UId to the top and fills it with the action
        /// description, progress stage and remaining-time text. It returns the row index, or -1 if
        /// the session has no row.
        /// </summary>
        private int NewAction(CentralAccess centralData, bool isUsingMonitor, bool isCurrentUser, bool isLocal)
        {
            int actionIndex = -1;
            for (int i = 0; i < m_dataGridView.Rows.Count; i++)
            {
                if ((string)m_dataGridView[IndexUId, i].Value == centralData.UId)
                {
                    actionIndex = i;
                    break;
                }
            }

            if (-1 == actionIndex)
            {
                return -1;
            }

            // Moving a local row above both blocks shifts both boundaries by one. Moving a central
            // row shifts only m_rowIndexCentral, because one row left and one row entered the part
            // above m_rowIndexLocal. A row already at index 0 stays in place.
            if (isLocal && actionIndex != 0)
            {
                RemoveRow(actionIndex);
                m_dataGridView.Rows.Insert(0, 1);
                m_rowIndexLocal++;
                m_rowIndexCentral++;
                actionIndex = 0;
            }
            else if (actionIndex != 0)
            {
                RemoveRow(actionIndex);
                m_dataGridView.Rows.Insert(0, 1);
                m_rowIndexCentral++;
                actionIndex = 0;

            }

            m_dataGridView[IndexUser, actionIndex].Value = Resources.Blank + centralData.UserName;
            m_dataGridView[IndexAction, actionIndex].Value = Utility.GetActionDescription(centralData, false);

            // The progress cell starts at 0 with the stage computed from the access; UpdateAction
            // fills in the real percent.
            ProgressCell progressCell = (ProgressCell)m_dataGridView[IndexProgress, actionIndex];
            progressCell.StepStage = Utility.GetStepStage(centralData);
            progressCell.HasSTCPair = centralData.HasSTCPair;
            progressCell.Value = 0;
            m_dataGridView[IndexProgress, actionIndex].Value = 0;

            m_dataGridView[IndexStepAndTime, actionIndex].Value = Utility.GetStepAndTimeRemaining(centralData);

            m_dataGridView[IndexUId, actionIndex].Value = centralData.UId;
            m_dataGridView[IndexLastCATime, actionIndex].Value = centralData.StartDateTime;
            // isUsingMonitor false adds a tooltip to the user cell. It is not cleared here when
            // true.
            if (!isUsingMonitor)
            {
                m_dataGridView[IndexUser, actionIndex].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.Blank + Resources.TheWorksharingMonitor;
            }

            m_dataGridView.Rows[actionIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[actionIndex].DefaultCellStyle, !isUsingMonitor, isCurrentUser, isLocal);

            // Removes existing progress controls and repaints the grid.
            RefreshDataGridView();

            return actionIndex;
        }
        /// <summary>
        /// Inserts a session row into the local or central block after clamping the boundaries into
        /// range: 0 ≤ m_rowIndexCentral ≤ m_rowIndexLocal ≤ row count. Adding a central row pushes
        /// the local block down by one.
        /// </summary>
        private void NewSession(string userName, string uid, bool isGrayOut, bool isLocal, bool isCurrentUser,
            DateTime lastCATime, bool hasSTCPair)
        {
            int newActionIndex = 0;

            if (m_rowIndexLocal < 0)
            {
                m_rowIndexLocal = 0;
            }
            else if (m_rowIndexLocal > m_dataGridView.Rows.Count)
            {
                m_rowIndexLocal = m_dataGridView.Rows.Count;
            }

            if (m_rowIndexCentral < 0)
            {
                m_rowIndexCentral = 0;
            }
            else if (m_rowIndexCentral > m_rowIndexLocal)
            {
                m_rowIndexCentral = m_rowIndexLocal;
            }

            if (isLocal)
            {
                newActionIndex = m_rowIndexLocal;
                // The row goes right after the first row in the block whose LastCATime is later
                // than lastCATime, or at the block start if none is. For example, a block holding
                // 10:00 and 09:00 with a new 09:30 gives start+1; a new 11:00 gives start.
                for (int i = m_rowIndexLocal; i < m_dataGridView.Rows.Count; i++)
                {
                    if (lastCATime < (DateTime)m_dataGridView[IndexLastCATime, i].Value)
                    {
                        newActionIndex = i + 1;
                        break;
                    }
                }
                m_dataGridView.Rows.Insert(newActionIndex, 1);
                m_dataGridView[IndexAction, newActionIndex].Value = Resources.WorkingInLocal;
            }
            else
            {
                newActionIndex = m_rowIndexCentral;
                for (int i = m_rowIndexCentral; i < m_rowIndexLocal; i++)
                {
                    if (lastCATime < (DateTime)m_dataGridView[IndexLastCATime, i].Value)
                    {
                        newActionIndex = i + 1;
                        break;
                    }
                }
                m_dataGridView.Rows.Insert(newActionIndex, 1);
                m_dataGridView[IndexAction, newActionIndex].Value = Resources.WorkingInCentral;
                // Only the central branch styles the row here; the same style is applied again to
                // either branch below.
                m_dataGridView.Rows[newActionIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[newActionIndex].DefaultCellStyle, isGrayOut, isCurrentUser, isLocal);
                m_rowIndexLocal++;
            }

            m_dataGridView[IndexUser, newActionIndex].Value = Resources.Blank + userName;

            // A failed cast to ProgressCell is ignored, and only the plain cell value is set
            // below.
            try
            {
                ProgressCell progressCell = (ProgressCell)m_dataGridView[IndexProgress, newActionIndex];
                progressCell.StepStage = StepStageType.None;
                progressCell.HasSTCPair = hasSTCPair;
                progressCell.Value = 0;
            }
            catch (Exception)
            {


            }

            m_dataGridView[IndexProgress, newActionIndex].Value = 0;
            // An empty list is the step-and-time value for a session that has no running action.
            m_dataGridView[IndexStepAndTime, newActionIndex].Value = new List<string>();

            m_dataGridView[IndexUId, newActionIndex].Value = uid;
            m_dataGridView[IndexLastCATime, newActionIndex].Value = lastCATime;

            if (isGrayOut)
            {
                m_dataGridView[IndexUser, newActionIndex].ToolTipText = Resources.TheUserIsNotUsing + "\r\n"
                    + Resources.Blank + Resources.TheWorksharingMonitor;
            }

            m_dataGridView.Rows[newActionIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[newActionIndex].DefaultCellStyle, isGrayOut, isCurrentUser, isLocal);

            RefreshDataGridView();
        }
        /// <summary>
        /// Refreshes the user name, UId, last time and tooltip of an existing session row. The row
        /// stays in its current block; only its text and style change. A UId without a row is
        /// ignored.
        /// </summary>
        private void UpdateSession(SessionHead sessionHead)
        {
            int actionIndex = -1;
            for (int i = 0; i < m_dataGridView.Rows.Count; i++)
            {
                if (sessionHead.UId == (string)m_dataGridView[IndexUId, i].Value)
                {
                    actionIndex = i;
                    break;
                }
            }

            if (-1 == actionIndex)
            {
                return;
            }

            bool isLocal = false;
            if (string.Empty == sessionHead.LocalPath)
            {
                isLocal = false;
            }
            else
            {
                isLocal = true;
            }

            m_dataGridView[IndexUser, actionIndex].Value = Resources.Blank + sessionHead.UserName;
            m_dataGridView[IndexUId, actionIndex].Value = sessionHead.UId;
            m_dataGridView[IndexLastCATime, actionIndex].Value = sessionHead.LastCATime;

            string actionDesc = string.Empty;
            try
            {
                actionDesc = (string)m_dataGridView[IndexAction, actionIndex].Value;
            }
            catch (Exception)
            { }

            // Only the two plain session labels are swapped when the session switches between
            // local and central. A row showing an action description keeps it.
            if (isLocal && actionDesc == Resources.WorkingInCentral)
            {
                m_dataGridView[IndexAction, actionIndex].Value = Resources.WorkingInLocal;
            }
            else if (!isLocal && actionDesc == Resources.WorkingInLocal)
            {
                m_dataGridView[IndexAction, actionIndex].Value = Resources.WorkingInCentral;
            }

            if (!sessionHead.IsMonitorOpen)
            {
                m_dataGridView[IndexUser, actionIndex].ToolTipText = Resources.TheUserIsNotUsing + "\r\n"
                                                                     + Resources.Blank + Resources.TheWorksharingMonitor;
            }

            m_dataGridView.Rows[actionIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[actionIndex].DefaultCellStyle, !sessionHead.IsMonitorOpen, sessionHead.IsCurrentUser, isLocal);

            RefreshDataGridView();
        }
        /// <summary>
        /// Returns the index of the removed row, or -1 when no row has this UId, so the caller can
        /// shift the block boundaries.
        /// </summary>
        private int DeleteSession(string uid)
        {
            for (int i = 0; i < m_dataGridView.Rows.Count; i++)
            {
                if (uid == (string)m_dataGridView[IndexUId, i].Value)
                {
                    RemoveRow(i);
                    return i;
                }
            }

            return -1;
        }

        #region Tabpage Select
        /// <summary>
        /// A tab change resets all counters and counted UIds, moves the shared grid and panel into
        /// the new page, and marks every session of every link as having no displayed action. Then
        /// it asks the owner to redraw for the selected link. If there is no page, the "no session"
        /// label is shown instead.
        /// </summary>
        private void TabControl_Selected(object sender, TabControlEventArgs e)
        {
            m_rlSessionUidList.Clear();
            m_ocfSessionUidList.Clear();
            m_stcSessionUidList.Clear();
            m_numberSTC = 0;
            m_numberRL = 0;
            m_numberOpenFile = 0;

            if (null != e.TabPage)
            {
                e.TabPage.Controls.Add(m_dataGridView);
                e.TabPage.Controls.Add(m_panel);

                long selectedTabId = -1;
                foreach (TabPageInfo pageInfo in m_tabPageInfoList)
                {
                    if (m_tabControl.SelectedTab == pageInfo.TabPage)
                    {
                        selectedTabId = pageInfo.Link.ID;
                    }

                    // Clearing IsActionRuningDisplay makes the next UpdateData create a fresh
                    // action row with NewAction, since Redraw only creates session rows.
                    var dicKeys = pageInfo.Link.SessionHeadDic.Keys;

                    foreach (string key in dicKeys)
                    {
                        pageInfo.Link.SessionHeadDic[key].IsActionRuningDisplay = false;
                    }
                }
                // Boundaries are reset because the grid is about to be rebuilt for another link.
                m_rowIndexLocal = 0;
                m_rowIndexCentral = 0;

                ReDrawCentralAccess.Invoke(selectedTabId);
            }
            else
            {
                SetRevitSessionPanel(true);
            }
        }
        #endregion

        #region Central File & Last Save Grid resize
        /// <summary>
        /// Keeps the info panel's right margin constant relative to the tab control.
        /// </summary>
        private void TabControl_SizeChanged(object sender, EventArgs e)
        {
            m_panel.Width = m_tabControl.Width - m_upPanelDiffWidth;
        }
        private void LabelLastSave_SizeChanged(object sender, EventArgs e)
        {
            m_lengthLabelLastSave = m_labelLastSave.Width;
        }
        #endregion

        #region For Session

        /// <summary>
        /// Rebuilds the grid from link.SessionHeadDic: every session that is not history gets a
        /// session row, with gray-out cleared for the current user. It then fills the central-file
        /// label and shows or hides the last-save labels for the selected tab.
        /// </summary>
        public void Redraw(SharingLink link)
        {
            m_currentLink = link;

            SetRevitSessionPanel(false);

            m_dataGridView.Rows.Clear();

            m_rowIndexLocal = 0;
            m_rowIndexCentral = 0;

            // Stale progress controls are removed from the end backwards so indices stay valid.
            // The loop stops at index 2, so the first two child controls are never examined.
            for (int i = m_dataGridView.Controls.Count - 1; i >= 2; i--)
            {
                if (typeof(ProgressControl) == m_dataGridView.Controls[i].GetType())
                {
                    m_dataGridView.Controls.RemoveAt(i);
                }

            }

            m_dataGridView.Controls.RemoveByKey("WorkSharingMonitor");

            var dicKeys = link.SessionHeadDic.Keys;

            foreach (string key in dicKeys)
            {
                if (!link.SessionHeadDic[key].IsHistory)
                {
                    bool isLocal = false;
                    if (string.Empty == link.SessionHeadDic[key].LocalPath)
                    {
                        isLocal = false;
                    }
                    else
                    {
                        isLocal = true;
                    }

                    // A session is grayed when its user is not running the monitor, except for the
                    // current user.
                    bool isGrayOut = !link.SessionHeadDic[key].IsMonitorOpen;

                    if (link.SessionHeadDic[key].IsCurrentUser)
                    {
                        isGrayOut = false;
                    }

                    NewSession(link.SessionHeadDic[key].UserName, key, isGrayOut, isLocal,link.SessionHeadDic[key].IsCurrentUser, link.SessionHeadDic[key].LastCATime, false);
                }

            }

            RefreshDataGridView();

            //#redraw centralfilePanel

            if (string.Empty == link.LocalFile)
            {
                // The info panel is only shown for links that have a local file.
                m_panel.Visible = false;
            }
            else
            {
                m_panel.Visible = true;
            }

            // The label is briefly auto-sized so its natural width can be stored for ProcessLable,
            // then switched back to fixed width with ellipsis.
            m_labelCentralFileValue.AutoSize = true;
            m_labelCentralFileValue.AutoEllipsis = false;
            m_labelCentralFileValue.Text = Path.GetFileNameWithoutExtension(link.CentralFile) + Resources.DotRVT;

            m_lengthLabelCentralFileName = m_labelCentralFileValue.Width;
            m_labelCentralFileValue.AutoSize = false;
            m_labelCentralFileValue.AutoEllipsis = true;


            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                if (pageInfo.TabPage == m_tabControl.SelectedTab)
                {
                    SetLastSTCTimeSpan(pageInfo.LastSTCTimeSpan);
                    ProcessUpPanel();
                    break;
                }
            }
            ProcessUpPanel();

        }

        /// <summary>
        /// Applies one batch of changes for link. Changed sessions are added, updated or deleted
        /// only when link's tab is selected. Changed accesses update history dialogs and the
        /// current user's header counts, then create or advance action rows. When an access
        /// finishes, its row goes back to a session row and the session's LastCATime is recorded.
        /// </summary>
        public bool UpdateData(ref SharingLink link)
        {
            // Returns the entry only when link's tab is the selected one, so a non-null pageInfo
            // means the grid currently shows this link.
            TabPageInfo pageInfo = UpdateOutOfDateIcon(link);

            if (null != pageInfo)
            {
                foreach (string uid in link.ChangedSessionHeadDic.Keys)
                {
                    // Every UId in ChangedSessionHeadDic is assumed to be a key of SessionHeadDic
                    // as well.
                    SessionHead head = link.SessionHeadDic[uid];
                    if (head.IsHistory)
                    {
                        int delRow = DeleteSession(uid);

                        // A deleted row above a boundary moves that boundary up by one. For
                        // example, with central 1 and local 3, deleting row 2 gives local 2 and
                        // central stays 1.
                        if (0 <= delRow && delRow < m_rowIndexLocal)
                        {
                            m_rowIndexLocal--;
                        }
                        if (0 <= delRow && delRow < m_rowIndexCentral)
                        {
                            m_rowIndexCentral--;
                        }
                    }
                    else
                    {
                        bool exist = false;
                        int rowIndex = -1;
                        for (int i = 0; i < m_dataGridView.Rows.Count; i++)
                        {
                            if (uid == (string)m_dataGridView[IndexUId, i].Value)
                            {
                                exist = true;
                                rowIndex = i;
                                break;
                            }
                        }

                        bool isLocal = false;
                        if (string.Empty == head.LocalPath)
                        {
                            isLocal = false;
                        }
                        else
                        {
                            isLocal = true;
                        }

                        bool isGrayOut = false;
                        if (head.IsCurrentUser)
                        {
                            isGrayOut = false;
                        }
                        else
                        {
                            isGrayOut = !head.IsMonitorOpen;
                        }

                        if (exist)
                        {
                            UpdateSession(head);
                        }
                        else if (!exist)
                        {
                            NewSession(head.UserName, uid, isGrayOut, isLocal,head.IsCurrentUser, head.LastCATime, false);
                        }

                    }

                }
            }

            // Accesses are handled in the order the set yields them. Each break below ends the
            // whole loop, not just the current access.
            foreach (CentralAccess ca in link.ChangedAccessSet)
            {
                // An open history dialog of this link takes each access that has finished.
                if (CAStatus.Completed == ca.Status || CAStatus.Failed == ca.Status || CAStatus.Cancelled == ca.Status)
                {
                    foreach (TabPageInfo info in m_tabPageInfoList)
                    {
                        if (null != info.HistoryDlg && !info.HistoryDlg.IsDisposed && link.ID == info.HistoryDlg.CurrentLinkID)
                            info.HistoryDlg.Update(ca);
                    }
                }

                // Open-local accesses, unknown sessions and history sessions produce no row
                // changes.
                if (link.SessionHeadDic.ContainsKey(ca.UId) && CAAction.OpenLocal != ca.Action
                    && !link.SessionHeadDic[ca.UId].IsHistory)
                {
                    SessionHead head = link.SessionHeadDic[ca.UId];

                    // Despite its name, this holds the monitor-open flag. NewAction and
                    // UpdateAction receive it as isUsingMonitor, and its negation becomes
                    // NewSession's gray-out flag at 940.
                    bool isGrayOut = head.IsMonitorOpen;
                    bool isCurrentUser = head.IsCurrentUser;

                    // Counting runs before the selected-tab check, so the current user's actions
                    // are counted even when this link's tab is not shown.
                    if (isCurrentUser)
                    {
                        SetActionNumber(ca);
                    }

                    bool isLocal = false;
                    if (string.Empty == head.LocalPath)
                    {
                        isLocal = false;
                    }
                    else
                    {
                        isLocal = true;
                    }

                    if (null == pageInfo)
                    {
                        break;
                    }

                    if ( null== pageInfo.Link)
                    {
                        break;
                    }

                    // For a link other than the shown one, a completed access still records
                    // LastCATime before the loop stops.
                    if (link.ID != pageInfo.Link.ID)
                    {
                        if (CAStatus.Completed == ca.Status && link.SessionHeadDic.ContainsKey(ca.UId))
                        {
                            link.SessionHeadDic[ca.UId].LastCATime = ca.StartDateTime;
                        }
                        break;
                    }

                    int index = -1;
                    for (int i = 0; i < m_dataGridView.Rows.Count; i++)
                        if ((string)m_dataGridView[IndexUId, i].Value == ca.UId)
                        {
                            index = i;
                            break;
                        }

                    // A missing row is created first so that NewAction can find it by UId and move
                    // it to the top.
                    if (-1 == index)
                    {
                        bool isNewGrayOut = !isGrayOut;
                        if (isCurrentUser)
                            isNewGrayOut = false;
                        NewSession(ca.UserName, ca.UId, isNewGrayOut, isLocal,
                            head.IsCurrentUser, head.LastCATime, ca.HasSTCPair);
                    }

                    // An access whose action row is already shown only updates that row. Otherwise
                    // NewAction moves the session row up first. Either way the flag is cleared
                    // once the access reaches Completed, Failed or Cancelled.
                    if (head.IsActionRuningDisplay)
                    {
                        UpdateAction(ca, index, isGrayOut, isCurrentUser, isLocal);
                        if (CAStatus.Completed == ca.Status || CAStatus.Failed == ca.Status || CAStatus.Cancelled == ca.Status)
                        {
                            link.SessionHeadDic[ca.UId].IsActionRuningDisplay = false;

                        }
                    }
                    else
                    {
                        int newActionIndex = NewAction(ca, isGrayOut, isCurrentUser, isLocal);

                        link.SessionHeadDic[ca.UId].IsActionRuningDisplay = true;

                        UpdateAction(ca, newActionIndex, isGrayOut, isCurrentUser, isLocal);

                        if (CAStatus.Completed == ca.Status || CAStatus.Failed == ca.Status || CAStatus.Cancelled == ca.Status)
                        {
                            link.SessionHeadDic[ca.UId].IsActionRuningDisplay = false;
                        }
                    }

                    // Only a completed access advances the session's LastCATime. Failed and
                    // cancelled ones keep the earlier time.
                    if (CAStatus.Completed == ca.Status)
                    {
                        link.SessionHeadDic[ca.UId].LastCATime = ca.StartDateTime;
                    }

                }


            }

            return true;
        }

        /// <summary>
        /// Finds link's tab entry. If its out-of-date state differs from whether the icon was last
        /// drawn (IsDrew), it stores the new state and refreshes the tab control so
        /// TabControl_DrawItem repaints the icon. It returns the entry only if that tab is
        /// selected, otherwise null.
        /// </summary>
        private TabPageInfo UpdateOutOfDateIcon(SharingLink link)
        {
            TabPageInfo pageInfo = null;
            bool isRedraw = false;
            for (int i = 0; i < m_tabPageInfoList.Count; i++)
            {
                if (link.ID == m_tabPageInfoList[i].Link.ID)
                {
                    if (m_tabControl.SelectedTab == m_tabPageInfoList[i].TabPage)
                    {
                        pageInfo = m_tabPageInfoList[i];
                    }

                    if ((link.IsOutDated && !m_tabPageInfoList[i].IsDrew)
                        || (!link.IsOutDated && m_tabPageInfoList[i].IsDrew))
                    {
                        m_tabPageInfoList[i].IsOutDated = link.IsOutDated;
                        isRedraw = true;
                    }
                }
            }

            if (isRedraw)
            {
                m_tabControl.Refresh();
            }

            return pageInfo;
        }

        /// <summary>
        /// Updates the header counters from one of the current user's accesses: each action type
        /// counts a UId once when first seen, and decrements it once when the access finishes. Save
        /// accesses also hide and then restore or reset the last-save time of the selected tab. The
        /// header text is rebuilt at the end.
        /// </summary>
        private void SetActionNumber(CentralAccess centralAccess)
        {

            switch (centralAccess.Action)
            {
                case CAAction.Open:
                    {
                        if (!m_ocfSessionUidList.Contains(centralAccess.UId))
                        {
                            m_ocfSessionUidList.Add(centralAccess.UId);
                            m_numberOpenFile++;
                        }
                    }
                    break;

                case CAAction.RL:
                    {
                        // A pending reload is not counted until it leaves the Waiting state.
                        if (!m_rlSessionUidList.Contains(centralAccess.UId) && (CAStatus.Waiting != centralAccess.Status))
                        {
                            m_rlSessionUidList.Add(centralAccess.UId);
                            m_numberRL++;
                        }
                    }
                    break;

                case CAAction.STC:
                    {
                        // When the current user starts a save on the shown link, the old span is
                        // kept as a backup and set to zero. SetLastSTCTimeSpan then hides the
                        // last-save labels while the save runs.
                        foreach (TabPageInfo pageInfo in m_tabPageInfoList)
                        {
                            if (m_tabControl.SelectedTab == pageInfo.TabPage
                                && pageInfo.Link.SessionHeadDic.ContainsKey(centralAccess.UId)
                                && pageInfo.Link.SessionHeadDic[centralAccess.UId].IsCurrentUser
                                && !m_stcSessionUidList.Contains(centralAccess.UId))
                            {
                                pageInfo.BackUpLastSTCTimeSpan = pageInfo.LastSTCTimeSpan;
                                pageInfo.LastSTCTimeSpan = new TimeSpan(0, 0, 0);
                                SetLastSTCTimeSpan(pageInfo.LastSTCTimeSpan);
                                ProcessUpPanel();
                                break;
                            }
                        }

                        if (!m_stcSessionUidList.Contains(centralAccess.UId))
                        {
                            m_stcSessionUidList.Add(centralAccess.UId);
                            m_numberSTC++;
                        }
                    }
                    break;
            }

            // Finished accesses undo the count made above. Removing the UId lets a later access of
            // the same session be counted again.
            if (CAStatus.Completed == centralAccess.Status || CAStatus.Failed == centralAccess.Status || CAStatus.Cancelled == centralAccess.Status)
            {
                switch (centralAccess.Action)
                {
                    case CAAction.Open:
                        {
                            if (m_ocfSessionUidList.Contains(centralAccess.UId))
                            {
                                m_ocfSessionUidList.Remove(centralAccess.UId);
                                m_numberOpenFile--;
                            }
                        }
                        break;
                    case CAAction.RL:
                        {
                            if (m_rlSessionUidList.Contains(centralAccess.UId))
                            {
                                m_rlSessionUidList.Remove(centralAccess.UId);
                                m_numberRL--;
                            }
                        }
                        break;
                    case CAAction.STC:
                        {
                            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
                            {
                                if (pageInfo.Link.SessionHeadDic.ContainsKey(centralAccess.UId)
                                    && pageInfo.Link.SessionHeadDic[centralAccess.UId].IsCurrentUser)
                                {
                                    if (CAStatus.Completed == centralAccess.Status)
                                    {
                                        // A successful save restarts the span at one second. That
                                        // is above zero, so the labels show again (0 minutes, 0
                                        // hours) and UpdateLastSTCTimeSpan keeps adding to it.
                                        pageInfo.LastSTCTimeSpan = new TimeSpan(0, 0, 1);
                                    }
                                    else
                                    {
                                        // A failed or cancelled save brings back the span saved
                                        // when it started.
                                        pageInfo.LastSTCTimeSpan = pageInfo.BackUpLastSTCTimeSpan;
                                        pageInfo.BackUpLastSTCTimeSpan = TimeSpan.Zero;
                                    }

                                    if (pageInfo.TabPage == m_tabControl.SelectedTab)
                                    {
                                        SetLastSTCTimeSpan(pageInfo.LastSTCTimeSpan);
                                        ProcessUpPanel();
                                    }
                                    break;
                                }
                            }

                            if (m_stcSessionUidList.Contains(centralAccess.UId))
                            {
                                m_stcSessionUidList.Remove(centralAccess.UId);
                                m_numberSTC--;
                            }
                        }
                        break;

                    default:
                        break;
                }

            }

            SetHeaderPanel();
        }
        /// <summary>
        /// Re-applies the monitor-open tooltip and row style to every row whose UId is in link's
        /// sessions. It does nothing when another link is shown; rows with unknown UIds are left
        /// unchanged.
        /// </summary>
        public void ChangeRowStyle(SharingLink link)
        {
            if (m_currentLink != null && link.ID != m_currentLink.ID)
            {
                return;
            }

            for (int i = 0; i < m_dataGridView.Rows.Count; i++)
            {
                string uid = (string)m_dataGridView[IndexUId, i].Value;
                if (link.SessionHeadDic.ContainsKey(uid))
                {
                    bool isMonitorOpen = link.SessionHeadDic[uid].IsMonitorOpen;
                    bool isCurrentUser = link.SessionHeadDic[uid].IsCurrentUser;
                    bool isLocal = true;
                    if (string.Empty == link.SessionHeadDic[uid].LocalPath)
                    {
                        isLocal = false;
                    }

                    if (!isMonitorOpen)
                    {
                        m_dataGridView[IndexUser, i].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.TheWorksharingMonitor;
                    }
                    else
                    {
                        m_dataGridView[IndexUser, i].ToolTipText = string.Empty;
                    }

                    m_dataGridView.Rows[i].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[i].DefaultCellStyle, !isMonitorOpen, isCurrentUser, isLocal);
                }
            }
        }
        /// <summary>
        /// Redraws the shown link, zeroes the header counters and then gives every row the gray,
        /// non-current-user, local style with no tooltip. It does nothing for any link other than
        /// the current one.
        /// </summary>
        public void GrayRow(SharingLink link)
        {
            if (link == null || m_currentLink == null || link.ID != m_currentLink.ID)
            {
                return;
            }

            Redraw(m_currentLink);
            m_numberOpenFile = 0;
            m_numberSTC = 0;
            m_numberRL = 0;

            SetHeaderPanel();

            for (int i = 0; i < m_dataGridView.Rows.Count; i++)
            {
                m_dataGridView[IndexUser, i].ToolTipText = string.Empty;
                m_dataGridView.Rows[i].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[i].DefaultCellStyle, true, false, true);
            }
        }


        /// <summary>
        /// For a running access it updates the progress cell, the step-and-time text and the
        /// tooltip of row index. For a finished access it removes the action row and inserts a
        /// fresh session row at the start of the local or central block, shifting the boundaries to
        /// match.
        /// </summary>
        private void UpdateAction(CentralAccess centralAccess, int index, bool isUsingMonitor, bool isCurrentUser, bool isLocal)
        {
            if (CAStatus.Completed == centralAccess.Status || CAStatus.Failed == centralAccess.Status || CAStatus.Cancelled == centralAccess.Status)
            {
                if (m_rowIndexLocal < 0)
                {
                    m_rowIndexLocal = 0;
                }
                else if (m_rowIndexLocal > m_dataGridView.Rows.Count)
                {
                    m_rowIndexLocal = m_dataGridView.Rows.Count;
                }

                // Example: central 2, local 4, a local action at row 0 finishes. After removal
                // local becomes 3 and central 1, and the new row is inserted at 3, the first
                // local-session row.
                if (isLocal)
                {
                    RemoveRow(index);

                    if (0 < m_rowIndexLocal && index < m_rowIndexLocal)
                    {
                        m_rowIndexLocal--;
                    }
                    else if (index != m_rowIndexLocal)
                    {
                        m_rowIndexLocal = 0;
                    }

                    if (m_rowIndexCentral > 0)
                    {
                        m_rowIndexCentral--;
                    }

                    m_dataGridView.Rows.Insert(m_rowIndexLocal);
                    index = m_rowIndexLocal;
                    m_dataGridView[IndexAction, m_rowIndexLocal].Value = Resources.WorkingInLocal;
                    m_dataGridView[IndexUser, m_rowIndexLocal].Value = Resources.Blank + centralAccess.UserName;
                }
                else
                {
                    // Example: central 2, a central action at row 0 finishes. Central drops to 1
                    // and the new row goes in at 1, the first central-session row; local is
                    // unchanged since one row left and one entered above it.
                    RemoveRow(index);

                    if (m_rowIndexCentral < 0)
                    {
                        m_rowIndexCentral = 0;
                    }
                    else if (m_rowIndexCentral > m_rowIndexLocal)
                    {
                        // A central boundary past the local one is pulled back to the smaller of
                        // the local boundary and the row count.
                        m_rowIndexCentral = Math.Min(m_rowIndexLocal, m_dataGridView.Rows.Count);
                    }
                    else if (0 != m_rowIndexCentral)
                    {
                        m_rowIndexCentral--;
                    }

                    index = m_rowIndexCentral;

                    m_dataGridView.Rows.Insert(index);
                    m_dataGridView[IndexAction, index].Value = Resources.WorkingInCentral;
                    m_dataGridView[IndexUser, index].Value = Resources.Blank + centralAccess.UserName;
                }

                m_dataGridView[IndexStepAndTime, index].Value = new List<string>();

                ProgressCell progressCell = (ProgressCell)m_dataGridView[IndexProgress, index];

                progressCell.HasSTCPair = false;
                progressCell.StepStage = StepStageType.None;

                m_dataGridView[IndexProgress, index].Value = 0;

                m_dataGridView[IndexUId, index].Value = centralAccess.UId;
                m_dataGridView[IndexLastCATime, index].Value = centralAccess.StartDateTime;
                // A finished action turns on the last-save layout in ProcessUpPanel.
                m_isShowLastTimeSpan = true;

                m_dataGridView.Rows[index].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[index].DefaultCellStyle, !isUsingMonitor, isCurrentUser, isLocal);

                SetHeaderPanel();

                RefreshDataGridView();

                return;
            }

            // The progress cell only changes for accesses with a step stage; the step-and-time
            // text is updated for all.
            if (StepStageType.None != Utility.GetStepStage(centralAccess))
            {
                ProgressCell progressCell = (ProgressCell)m_dataGridView[IndexProgress, index];
                progressCell.StepStage = Utility.GetStepStage(centralAccess);
                progressCell.HasSTCPair = centralAccess.HasSTCPair;

                progressCell.Value = centralAccess.Percent;
                m_dataGridView[IndexProgress, index].Value = centralAccess.Percent;
            }

            m_dataGridView[IndexStepAndTime, index].Value = Utility.GetStepAndTimeRemaining(centralAccess);

            if (!isUsingMonitor)
            {
                m_dataGridView[IndexUser, index].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.TheWorksharingMonitor;
            }
            else
            {
                m_dataGridView[IndexUser, index].ToolTipText = string.Empty;
            }

            m_dataGridView.Rows[index].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[index].DefaultCellStyle, !isUsingMonitor, isCurrentUser, isLocal);
        }
        #endregion

        /// <summary>
        /// Owner-draws a tab: the background, an out-of-date icon at the right end when needed, and
        /// the text, red for links with no local file, trimmed with an ellipsis to the space left
        /// of the icon. IsDrew records whether the icon was drawn, for UpdateOutOfDateIcon.
        /// </summary>
        private void TabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A single tab is sized once to its bold text width plus 18 pixels scaled by DPI. This
            // pass returns without painting, and the resize repaints the tab.
            if (1 == m_tabControl.TabCount && m_isFirst)
            {
                Font boldFont = new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Bold);
                DrawingSize boldTextSize = DataGridViewCell.MeasureTextSize(e.Graphics, m_tabControl.TabPages[e.Index].Text, boldFont, TextFormatFlags.ExpandTabs);
                boldFont.Dispose();
                // Cleared before the resize, which can repaint at once and come back here.
                m_isFirst = false;
                m_tabControl.ItemSize = new DrawingSize(boldTextSize.Width + (int)CommonSetting.ConvertToDpiLength(18f), m_tabControl.ItemSize.Height);
                return;
            }

            TabPageInfo pageInfo = null;

            // Tabs with no matching list entry are left unpainted.
            for (int i = 0; i < m_tabPageInfoList.Count; ++i)
            {
                if (m_tabControl.TabPages[e.Index] == m_tabPageInfoList[i].TabPage)
                {
                    pageInfo = m_tabPageInfoList[i];
                    break;
                }
            }

            if (null == pageInfo)
            {
                return;
            }

            DrawingColor controlColor = System.Drawing.Color.Black;
            if (string.Empty == pageInfo.Link.LocalFile)
            {
                controlColor = DrawingColor.Red;
            }
            else
            {
                controlColor = DrawingColor.Black;
            }
            using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(SystemColors.Control))
                e.Graphics.FillRectangle(backBrush, e.Bounds);

            int marginWidth = 0;
            if (pageInfo.IsOutDated)
            {
                // marginWidth is still 0 here, so the icon's left edge is 18 pixels in from the
                // tab's right edge. The text rectangle below is then narrowed by the same 18
                // pixels.
                e.Graphics.DrawImage(Properties.Resources.FileUpdated_16x16, new DrawingRectangle(new DrawingPoint(e.Bounds.X + e.Bounds.Width - marginWidth - LenghtOutOfDateIcon, e.Bounds.Y + 2), new DrawingSize(WidthPictureBox, WidthPictureBox)));

                marginWidth = LenghtOutOfDateIcon;
                pageInfo.IsDrew = true;
            }
            else
            {
                pageInfo.IsDrew = false;
            }

            string tabName = m_tabControl.TabPages[e.Index].Text;
            System.Drawing.StringFormat tabFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
            tabFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // The measured height centres the text vertically in the tab bounds.
            DrawingSize tabTextSize = DataGridViewCell.MeasureTextSize(e.Graphics, tabName, e.Font, TextFormatFlags.Default);

            using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(controlColor))
                e.Graphics.DrawString(tabName, e.Font, textBrush, new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - tabTextSize.Height) / 2, e.Bounds.Width - marginWidth, e.Bounds.Height), tabFormat);
            tabFormat.Dispose();
        }

        /// <summary>
        /// Gives each tab 40 pixels of minimum width. With two or more tabs they share the width
        /// equally, but none goes below 40; for example, width 403 and 4 tabs gives (403-3)/4 =
        /// 100. A single tab is instead sized by TabControl_DrawItem through m_isFirst.
        /// </summary>
        public void SetTabPageSize()
        {
            m_tabControl.MinimumSize = new DrawingSize(40 * m_tabControl.TabCount, 0);
            if (m_tabControl.TabCount == 0)
            {
                return;
            }

            if (1 == m_tabControl.TabCount)
            {
                m_isFirst = true;
                return;
            }

            int width = (m_tabControl.Width - 3) / m_tabControl.TabCount;
            if (40 > width)
                width = 40;

            m_tabControl.ItemSize = new DrawingSize(width, m_tabControl.ItemSize.Height);
        }
        /// <summary>
        /// true hides the tab control and shows the centred "no session" text. false resizes the
        /// grid to the tab control minus the stored margins, then shows the tab control.
        /// </summary>
        public void SetRevitSessionPanel(bool isShowNoRevitSession)
        {
            if (isShowNoRevitSession)
            {
                m_tabControl.Visible = false;


                m_labelNoRevitSession.Visible = true;
                m_labelNoRevitSession.Text = Resources.StrNoRevitSession;
                m_labelNoRevitSession.Location = new DrawingPoint(m_tabControl.Location.X + m_tabControl.Size.Width / 2 - m_labelNoRevitSession.Size.Width / 2,
                                                                  m_tabControl.Location.Y + m_tabControl.Size.Height / 2 - m_labelNoRevitSession.Size.Height / 2);
            }
            else
            {
                m_dataGridView.Size = new DrawingSize(m_tabControl.Width - m_dataGridViewDiffSize.Width - m_dataGridView.Location.X, m_tabControl.Height - m_dataGridViewDiffSize.Height - m_dataGridView.Location.Y);
                m_tabControl.Visible = true;

                m_labelNoRevitSession.Visible = false;
            }
        }
        /// <summary>
        /// Switches the text back to the reading message only while the label is shown, and
        /// re-centres it for the new text size.
        /// </summary>
        public void ChangeNoRevitSessionText()
        {
            if (m_labelNoRevitSession.Visible)
            {
                m_labelNoRevitSession.Text = Resources.StrReadingSlog;
                m_labelNoRevitSession.Location = new DrawingPoint(m_tabControl.Location.X + m_tabControl.Size.Width / 2 - m_labelNoRevitSession.Size.Width / 2,
                                                                  m_tabControl.Location.Y + m_tabControl.Size.Height / 2 - m_labelNoRevitSession.Size.Height / 2);
            }
        }

        #region UpPanelEventHandler

        private void CentralAccessPanel_Resize(object sender, EventArgs e)
        {
            ProcessUpPanel();
        }

        /// <summary>
        /// Lays the info labels out in a row, then fits each one to m_panel's right edge. The
        /// last-save pair is only fitted when a last-save time is being shown.
        /// </summary>
        private void ProcessUpPanel()
        {
            AdjustPostion();
            //ON/OFF Central File
            ProcessLable(m_labelCentralFile, m_lengthLabelCentralFile);

            //ON/OFF CentralFile=>Value
            ProcessLable(m_labelCentralFileValue, m_lengthLabelCentralFileName);

            //ON/OFF LastSave
            if (m_isShowLastTimeSpan)
            {
                ProcessLable(m_labelLastSave, m_lengthLabelLastSave);

                //ON/OFF LastSaveTime
                ProcessLable(m_labelLastSaveTime, m_lengthLabelLastSaveTime);

            }
        }


        /// <summary>
        /// All labels are auto-sized first so their widths are natural. The central-file name and
        /// its value sit at the panel's left, and the last-save pair is pushed right by any spare
        /// width. If the labels do not fit, the pair follows the value directly.
        /// </summary>
        private void AdjustPostion()
        {
            m_labelCentralFile.AutoSize = true;
            m_labelCentralFile.AutoEllipsis = false;
            m_labelCentralFileValue.AutoSize = true;
            m_labelCentralFileValue.AutoEllipsis = false;
            m_labelLastSave.AutoSize = true;
            m_labelLastSave.AutoEllipsis = false;
            m_labelLastSaveTime.AutoSize = true;
            m_labelLastSaveTime.AutoEllipsis = false;

            m_labelCentralFile.Location = m_panel.Location;

            m_labelCentralFileValue.Location = new DrawingPoint(m_labelCentralFile.Location.X + m_labelCentralFile.Width,
                                                              m_labelCentralFile.Location.Y);

            // Example: panel width 500 and label widths 60, 100, 70 and 90 leave 180, so the
            // last-save label starts 180 pixels after the end of the central-file value.
            int diffWdith = m_panel.Width - m_labelCentralFile.Width - m_labelCentralFileValue.Width - m_labelLastSave.Width - m_labelLastSaveTime.Width;
            if (diffWdith >= 0)
            {
                m_labelLastSave.Location = new DrawingPoint(m_labelCentralFileValue.Location.X + m_labelCentralFileValue.Width
                                                        + diffWdith, m_labelCentralFileValue.Location.Y);
            }
            else
            {
                m_labelLastSave.Location = new DrawingPoint(m_labelCentralFileValue.Location.X + m_labelCentralFileValue.Width,
                                          m_labelCentralFileValue.Location.Y);
            }

            m_labelLastSaveTime.Location = new DrawingPoint(m_labelLastSave.Location.X + m_labelLastSave.Width,
                                                          m_labelLastSave.Location.Y);

            m_labelCentralFileValue.AutoSize = true;
            m_labelCentralFileValue.AutoEllipsis = false;
        }



        /// <summary>
        /// set Label visible
        /// </summary>
        /// <param name="label">Label need to process</param>
        /// <param name="maxLength">Original label Lenght</param>
        private void ProcessLable(WinFormsLabel label, int maxLength)
        {
            // Three cases: a label whose full stored width fits is auto-sized, a label starting
            // past the panel's right edge is hidden, and any other label is clipped with an
            // ellipsis. For example, panel X 0, width 300, label X 250 and stored width 80: 300 >
            // 330 fails and 300 < 250 fails, so the label gets width 50.
            if (m_panel.Location.X + m_panel.Width > label.Location.X + maxLength)
            {
                label.Visible = true;
                label.AutoEllipsis = false;
                label.AutoSize = true;
                return;
            }
            else if (m_panel.Location.X + m_panel.Width < label.Location.X)
            {
                label.Visible = false;
                return;
            }
            else
            {
                label.Visible = true;
                label.AutoSize = false;
                label.AutoEllipsis = true;
                label.Width = m_panel.Location.X + m_panel.Width - label.Location.X;
            }
        }


        #endregion


        #region Show History
        /// <summary>
        /// Builds the header status from the three counters in the order open, save, reload, with
        /// singular or plural file words. Parts after the first are separated by SemiColon and
        /// Blank. With all counters at zero the status text is empty.
        /// </summary>
        private void SetHeaderPanel()
        {

            string headerContent = string.Empty;
            string fileOrFiles = string.Empty;

            if (m_numberOpenFile > 0)
            {
                if (m_numberOpenFile > 1)
                {
                    fileOrFiles = Resources.Files;
                }
                else
                {
                    fileOrFiles = Resources.File;
                }
                // For example, 2 opens and 1 save give MidLineation, Opening 2 CentralLow Files,
                // then SemiColon, Saving 1 File ToCentral, each part joined by Blank.
                headerContent = headerContent + Resources.MidLineation + Resources.Blank + Resources.Opening + Resources.Blank + m_numberOpenFile.ToString() + Resources.Blank + Resources.CentralLow + Resources.Blank + fileOrFiles;
            }

            if (m_numberSTC > 0)
            {
                if (m_numberSTC > 1)
                {
                    fileOrFiles = Resources.Files;
                }
                else
                {
                    fileOrFiles = Resources.File;
                }
                if (string.Empty == headerContent)
                {
                    headerContent = Resources.MidLineation + Resources.Blank;
                }
                else
                {
                    headerContent = headerContent + Resources.SemiColon + Resources.Blank;
                }

                headerContent = headerContent + Resources.Saving + Resources.Blank + m_numberSTC.ToString() + Resources.Blank + fileOrFiles + Resources.Blank + Resources.ToCentral;

            }
            if (m_numberRL > 0)
            {
                if (m_numberRL > 1)
                {
                    fileOrFiles = Resources.Files;
                }
                else
                {
                    fileOrFiles = Resources.File;
                }

                if (string.Empty == headerContent)
                {
                    headerContent = Resources.MidLineation + Resources.Blank;
                }
                else
                {
                    headerContent = headerContent + Resources.SemiColon + Resources.Blank;
                }
                headerContent = headerContent + Resources.Reloading + Resources.Blank + m_numberRL.ToString() + Resources.Blank + fileOrFiles;
            }

            // The status label is placed right after the header label, whose width depends on its
            // text.
            m_labelheaderStatus.Location = new DrawingPoint(m_labelHeader.Location.X + m_labelHeader.Width, m_labelHeader.Location.Y);
            m_labelheaderStatus.Text = headerContent;
        }

        /// <summary>
        /// Clears the header status only when link is the one currently shown.
        /// </summary>
        public void SetHeaderPanelEmpty(SharingLink link)
        {
            if (link == null || m_currentLink == null || link.ID != m_currentLink.ID)
            {
                return;
            }

            m_labelheaderStatus.Text = string.Empty;
        }

        /// <summary>
        /// With no current link a shared dialog built from null is shown. Otherwise the current
        /// link's tab gets its own dialog, created on first use or after it was closed and
        /// disposed, then shown and brought to the front.
        /// </summary>
        private void PictureBoxHistory_Click(object sender, EventArgs e)
        {

            if (m_currentLink == null)
            {
                if (null == m_emptyHistoryDlg || m_emptyHistoryDlg.IsDisposed)
                {
                    m_emptyHistoryDlg = new HistoryDlg(null);
                }
                m_emptyHistoryDlg.Show();
                m_emptyHistoryDlg.Activate();
                return;
            }

            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                if (pageInfo.Link.ID == m_currentLink.ID)
                {
                    if (null == pageInfo.HistoryDlg || pageInfo.HistoryDlg.IsDisposed)
                    {
                        pageInfo.HistoryDlg = new HistoryDlg(m_currentLink);
                    }

                    pageInfo.HistoryDlg.Show();
                    pageInfo.HistoryDlg.Activate();

                    break;
                }
            }
        }

        /// <summary>
        /// A zero span hides both last-save labels; a positive span shows them with the elapsed
        /// time, and a negative span leaves them as they are. Whole days are shown as "Over n
        /// Day(s) Ago". Below a day, non-zero hours are followed by minutes, so 2 h 5 min reads "2
        /// Hours 5 Min Ago".
        /// </summary>
        private void SetLastSTCTimeSpan(TimeSpan timeSpan)
        {
            if (TimeSpan.Zero == timeSpan)
            {
                m_labelLastSave.Visible = false;
                m_labelLastSaveTime.Visible = false;

                m_isShowLastTimeSpan = false;
            }
            else if (TimeSpan.Zero < timeSpan)
            {
                m_labelLastSave.Visible = true;
                m_labelLastSaveTime.Visible = true;

                m_isShowLastTimeSpan = true;

                string timeSpanText = string.Empty;
                if (1 == timeSpan.Days)
                {
                    timeSpanText = Resources.Over + Resources.Blank + timeSpan.Days.ToString() + Resources.Blank + Resources.Day + Resources.Blank + Resources.Ago;
                }
                else if (timeSpan.Days > 1)
                {
                    timeSpanText = Resources.Over + Resources.Blank + timeSpan.Days.ToString() + Resources.Blank + Resources.Days + Resources.Blank + Resources.Ago;
                }
                else
                {
                    if (1 == timeSpan.Hours)
                    {
                        // Exactly one hour takes the singular word; zero hours leaves the hour
                        // part out.
                        timeSpanText = timeSpan.Hours.ToString() + Resources.Blank + Resources.Hour + Resources.Blank;
                    }
                    else if (timeSpan.Hours > 1)
                    {
                        timeSpanText = timeSpan.Hours.ToString() + Resources.Blank + Resources.Hours + Resources.Blank;
                    }

                        timeSpanText = timeSpanText + timeSpan.Minutes.ToString() + Resources.Blank + Resources.Min + Resources.Blank + Resources.Ago;
                }

                // The new text's natural width is measured with auto-size, then the label returns
                // to fixed width with ellipsis so ProcessLable can clip it.
                m_labelLastSaveTime.AutoSize = true;
                m_labelLastSaveTime.AutoEllipsis = false;
                m_labelLastSaveTime.Text = timeSpanText;
                m_lengthLabelLastSaveTime = m_labelLastSaveTime.Width;

                m_labelLastSaveTime.AutoSize = false;
                m_labelLastSaveTime.AutoEllipsis = true;
            }
        }

        /// <summary>
        /// Each call adds one minute to every tab's positive last-save span; zero spans stay zero
        /// and hidden. Only the selected tab's labels are then redrawn.
        /// </summary>
        public void UpdateLastSTCTimeSpan()
        {
            if (null == m_tabPageInfoList)
            {
                return;
            }

            TabPageInfo pageInfo = null;

            foreach (TabPageInfo item in m_tabPageInfoList)
            {
                if (item.LastSTCTimeSpan > TimeSpan.Zero)
                {
                    item.LastSTCTimeSpan += new TimeSpan(0, 1, 0);
                }

                if (item.TabPage == m_tabControl.SelectedTab)
                {
                    pageInfo = item;
                }
            }

            if (null == pageInfo)
            {
                return;
            }

            SetLastSTCTimeSpan(pageInfo.LastSTCTimeSpan);
            ProcessUpPanel();
        }

        /// <summary>
        /// Sets the tooltip to the selected link's central file name and directory on two lines.
        /// When no tab is selected the tooltip text is empty.
        /// </summary>
        private void LabelCentralFileValue_MouseHover(object sender, EventArgs e)
        {
            string centralFile = string.Empty;
            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                if (pageInfo.TabPage == m_tabControl.SelectedTab)
                {
                    centralFile = Path.GetFileNameWithoutExtension(pageInfo.Link.CentralFile) + Resources.DotRVT
                        + "\r\n"
                        + Path.GetDirectoryName(pageInfo.Link.CentralFile);
                }
            }
            m_toolTipCentralName.SetToolTip(m_labelCentralFileValue, centralFile);
        }

        private void PictureBoxHistory_MouseHover(object sender, EventArgs e)
        {
            m_toolTipHistory.SetToolTip(m_pictureBoxHistory, Resources.History);
        }
        #endregion

        #region Common Function

        /// <summary>
        /// Detaches the row's progress control before removing the row. An out-of-range index, or a
        /// progress cell that cannot be handled, leaves the row in place.
        /// </summary>
        private void RemoveRow(int index)
        {
            if (index < 0 || index >= m_dataGridView.RowCount)
            {
                return;
            }

            try
            {
                ProgressCell progressCell = (ProgressCell)m_dataGridView[IndexProgress, index];
                progressCell.RemoveProgressControl();
            }
            catch (Exception)
            {
                return;
            }

            m_dataGridView.Rows.RemoveAt(index);

            return;
        }

        public DrawingSize GetMiniSize()
        {
            return m_tabControl.MinimumSize;
        }

        private void DataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            RefreshDataGridView();
        }

        /// <summary>
        /// Removes every progress control hosted in the grid, then repaints. It runs after each row
        /// change and on scroll.
        /// </summary>
        private void RefreshDataGridView()
        {

            for (int i = m_dataGridView.Controls.Count - 1; i >= 0; i--)
            {
                if (typeof(ProgressControl) == m_dataGridView.Controls[i].GetType())
                {
                    m_dataGridView.Controls.RemoveAt(i);
                }

            }

            m_dataGridView.Refresh();

        }
        #endregion

        #region TabControl mouse move
        /// <summary>
        /// Shows tab tooltips only after a hover and only when the pointer has moved. On an
        /// out-of-date tab, the rightmost 18 pixels show the users who saved, or SomeUsers if none
        /// are listed. The rest of any tab shows its file tooltip. Tab index i is used straight
        /// into m_tabPageInfoList, which works because the pages are added in list order.
        /// </summary>
        private void TabControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_isHovering || m_preMousePoint == e.Location)
            {
                return;
            }

            for (int i = 0; i < m_tabControl.TabCount; i++)
            {
                DrawingRectangle rect = m_tabControl.GetTabRect(i);

                if (!m_tabPageInfoList[i].IsOutDated)
                {
                    if (rect.Contains(e.Location))
                    {
                        m_toolTipUpdate.SetToolTip(m_tabControl, m_tabPageInfoList[i].FileTabToolTip);
                    }

                    m_preMousePoint = e.Location;
                }
                else
                {
                    // The hit area matches the icon strip reserved in TabControl_DrawItem: the
                    // full tab height, 18 pixels wide, at the right end of the tab.
                    DrawingRectangle iconRect = new DrawingRectangle(new DrawingPoint(rect.Location.X + rect.Size.Width - LenghtOutOfDateIcon, rect.Location.Y), new DrawingSize(LenghtOutOfDateIcon, rect.Height));

                    if (iconRect.Contains(e.Location))
                    {
                        string toolTipText = string.Empty;

                        foreach (string userName in m_tabPageInfoList[i].Link.PastSaveUsers)
                        {
                            toolTipText = toolTipText + "\r\n" + userName;
                        }

                        if (string.Empty == toolTipText)
                        {
                            toolTipText = "\r\n" + Resources.SomeUsers;
                        }

                        m_toolTipUpdate.SetToolTip(m_tabControl, Resources.StrHeaderOutOfDateToolTip + toolTipText);
                    }
                    else if (rect.Contains(e.Location))
                    {
                        m_toolTipUpdate.SetToolTip(m_tabControl, m_tabPageInfoList[i].FileTabToolTip);
                    }

                    m_preMousePoint = e.Location;
                }
            }
        }

        private void TabControl_MouseHover(object sender, EventArgs e)
        {
            m_isHovering = true;
        }

        private void TabControl_MouseLeave(object sender, EventArgs e)
        {
            m_isHovering = false;
        }
        /// <summary>
        /// A click stops tooltip updates until the pointer hovers again.
        /// </summary>
        private void TabControl_MouseDown(object sender, MouseEventArgs e)
        {
            m_isHovering = false;
        }
        #endregion

        /// <summary>
        /// Applies TopMost to every open per-tab history dialog. m_emptyHistoryDlg is not in the
        /// list, so its setting is left as it is.
        /// </summary>
        public void SetHistoryOnTop(bool isOnTop)
        {
            foreach (TabPageInfo pageInfo in m_tabPageInfoList)
            {
                if (null != pageInfo.HistoryDlg && !pageInfo.HistoryDlg.IsDisposed)
                {
                    pageInfo.HistoryDlg.TopMost = isOnTop;
                }
            }
        }
        public void SetHeaderColor(bool isActivate)
        {
            if (isActivate)
            {
                m_panelHeader.BackColor = SystemColors.ActiveCaption;
            }
            else
            {
                m_panelHeader.BackColor = SystemColors.InactiveCaption;
            }
        }
        #endregion

        /// <summary>
        /// Hidden from the designer; the value is kept current by UpdateMinimumExpandedHeight.
        /// </summary>
        [Browsable(false)]
        public override int MinimumExpandedHeight
        {
            get { return m_minimumExpandedHeight; }
        }

        /// <summary>
        /// Fixed expanded height chosen by whether the DPI is 96 (212) or not (220).
        /// </summary>
        public override int DefaultExpandedHeight
        {
            get
            {
                if (CommonSetting.DPINumber == 96)
                {
                    return 212;
                }
                return 220;
            }
        }

        /// <summary>
        /// Recomputes the minimum height. When the tab count changes between zero and non-zero, it
        /// caches the new count and re-expands an expanded panel so the base control applies the
        /// new height. The condition parses as (now &gt; 0 and cached 0) or (now 0 and cached &gt;
        /// 0).
        /// </summary>
        private void UpdateMinimumExpandedHeight()
        {
            m_minimumExpandedHeight = GetMinimumHeight();

            int currentTabCount = m_tabControl.TabPages.Count;
            if (currentTabCount > 0 && m_cachedTabCount == 0 || currentTabCount == 0 && m_cachedTabCount > 0)
            {
                m_cachedTabCount = currentTabCount;
                if (!IsCollapsed)
                {
                    Expand(false);
                }
            }
        }

        /// <summary>
        /// Picks the icon from the current IsCollapsed state, then lets the base class switch.
        /// Afterwards the grid is resized from the tab control's new size using the stored margins.
        /// </summary>
        protected override void OnStateSwitched(bool isCollapsed)
        {
            if (IsCollapsed)
            {
                LoadImage(Resources.Collapse_16x16);
            }
            else
            {
                LoadImage(Resources.Expand_16x16);
            }

            base.OnStateSwitched(isCollapsed);
            m_dataGridView.Size = new DrawingSize(m_tabControl.Width - m_dataGridViewDiffSize.Width - m_dataGridView.Location.X, m_tabControl.Height - m_dataGridViewDiffSize.Height - m_dataGridView.Location.Y);
        }

        #region Component Designer generated code

        private IContainer m_components;
        private System.Windows.Forms.Panel m_panelHeader;
        private System.Windows.Forms.PictureBox m_pictureBoxCollapse;
        private WinFormsLabel m_labelHeader;
        private WinFormsLabel m_labelNoRevitSession;
        private WinFormsLabel m_labelheaderStatus;
        private System.Windows.Forms.PictureBox m_pictureBoxHistory;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.Panel m_panel;
        private WinFormsLabel m_labelCentralFile;
        private WinFormsLabel m_labelLastSaveTime;
        private WinFormsLabel m_labelLastSave;
        private WinFormsLabel m_labelCentralFileValue;
        private System.Windows.Forms.ToolTip m_toolTipUpdate;
        private IContainer components;
        private System.Windows.Forms.ToolTip m_toolTipCentralName;
        private System.Windows.Forms.ToolTip m_toolTipHistory;
        private System.Windows.Forms.DataGridViewTextBoxColumn userColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn actionColumn;
        private ProgressColumn progressColumn;
        private STCWaitingColumn stepAndTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn centralAccessId;
        private DateTimeColumn LastSTCTime;
        private System.Windows.Forms.TabControl m_tabControl;

        /// <summary>
        /// Disposes the designer container, which holds the three tooltips.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the header (history button, status label, collapse button, title) and the
        /// owner-drawn, fixed-size tab control. It also builds the info panel with its four labels
        /// and the read-only grid, whose six columns are added in the order the Index constants
        /// expect, then wires the mouse, draw, selection and resize events used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CentralAccessPanel));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.m_panelHeader = new System.Windows.Forms.Panel();
            this.m_pictureBoxHistory = new System.Windows.Forms.PictureBox();
            this.m_labelheaderStatus = new WinFormsLabel();
            this.m_pictureBoxCollapse = new System.Windows.Forms.PictureBox();
            this.m_labelHeader = new WinFormsLabel();
            this.m_labelNoRevitSession = new WinFormsLabel();
            this.m_tabControl = new FlickerFreeTabControl();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_labelLastSaveTime = new WinFormsLabel();
            this.m_labelLastSave = new WinFormsLabel();
            this.m_labelCentralFileValue = new WinFormsLabel();
            this.m_labelCentralFile = new WinFormsLabel();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.userColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.actionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.centralAccessId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.progressColumn = new ProgressColumn();
            this.stepAndTime = new STCWaitingColumn();
            this.LastSTCTime = new DateTimeColumn();
            this.m_toolTipUpdate = new System.Windows.Forms.ToolTip(this.components);
            this.m_toolTipCentralName = new System.Windows.Forms.ToolTip(this.components);
            this.m_toolTipHistory = new System.Windows.Forms.ToolTip(this.components);
            this.m_panelHeader.SuspendLayout();
            ((ISupportInitialize)(this.m_pictureBoxHistory)).BeginInit();
            ((ISupportInitialize)(this.m_pictureBoxCollapse)).BeginInit();
            this.m_panel.SuspendLayout();
            ((ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelHeader
            // 
            resources.ApplyResources(this.m_panelHeader, "m_panelHeader");
            this.m_panelHeader.BackColor = SystemColors.ActiveCaption;
            this.m_panelHeader.Controls.Add(this.m_pictureBoxHistory);
            this.m_panelHeader.Controls.Add(this.m_labelheaderStatus);
            this.m_panelHeader.Controls.Add(this.m_pictureBoxCollapse);
            this.m_panelHeader.Controls.Add(this.m_labelHeader);
            this.m_panelHeader.MinimumSize = new DrawingSize(0, 20);
            this.m_panelHeader.Name = "m_panelHeader";
            // 
            // m_pictureBoxHistory
            // 
            resources.ApplyResources(this.m_pictureBoxHistory, "m_pictureBoxHistory");
            this.m_pictureBoxHistory.Image = Resources.ShowHistory_16x16;
            this.m_pictureBoxHistory.Name = "m_pictureBoxHistory";
            this.m_pictureBoxHistory.TabStop = false;
            this.m_pictureBoxHistory.Click += new EventHandler(this.PictureBoxHistory_Click);
            this.m_pictureBoxHistory.MouseHover += new EventHandler(this.PictureBoxHistory_MouseHover);
            // 
            // m_labelheaderStatus
            // 
            resources.ApplyResources(this.m_labelheaderStatus, "m_labelheaderStatus");
            this.m_labelheaderStatus.ForeColor = SystemColors.ActiveCaptionText;
            this.m_labelheaderStatus.Name = "m_labelheaderStatus";
            // 
            // m_pictureBoxCollapse
            // 
            this.m_pictureBoxCollapse.Image = Resources.Collapse_16x16;
            resources.ApplyResources(this.m_pictureBoxCollapse, "m_pictureBoxCollapse");
            this.m_pictureBoxCollapse.Name = "m_pictureBoxCollapse";
            this.m_pictureBoxCollapse.TabStop = false;
            this.m_pictureBoxCollapse.Click += new EventHandler(this.PictureBoxCollapse_Click);
            // 
            // m_labelHeader
            // 
            resources.ApplyResources(this.m_labelHeader, "m_labelHeader");
            this.m_labelHeader.Cursor = Cursors.Default;
            this.m_labelHeader.ForeColor = SystemColors.ActiveCaptionText;
            this.m_labelHeader.Name = "m_labelHeader";
            // 
            // m_labelNoRevitSession
            // 
            resources.ApplyResources(this.m_labelNoRevitSession, "m_labelNoRevitSession");
            this.m_labelNoRevitSession.BackColor = SystemColors.Control;
            this.m_labelNoRevitSession.Name = "m_labelNoRevitSession";
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.SizeMode = TabSizeMode.Fixed;
            this.m_tabControl.MouseLeave += new EventHandler(this.TabControl_MouseLeave);
            this.m_tabControl.Selected += new TabControlEventHandler(this.TabControl_Selected);
            this.m_tabControl.MouseMove += new MouseEventHandler(this.TabControl_MouseMove);
            this.m_tabControl.DrawItem += new DrawItemEventHandler(this.TabControl_DrawItem);
            this.m_tabControl.MouseDown += new MouseEventHandler(this.TabControl_MouseDown);
            this.m_tabControl.MouseHover += new EventHandler(this.TabControl_MouseHover);
            this.m_tabControl.SizeChanged += new EventHandler(this.TabControl_SizeChanged);
            // 
            // m_panel
            // 
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.BackColor = SystemColors.Control;
            this.m_panel.Controls.Add(this.m_labelLastSaveTime);
            this.m_panel.Controls.Add(this.m_labelLastSave);
            this.m_panel.Controls.Add(this.m_labelCentralFileValue);
            this.m_panel.Controls.Add(this.m_labelCentralFile);
            this.m_panel.Name = "m_panel";
            // 
            // m_labelLastSaveTime
            // 
            this.m_labelLastSaveTime.AutoEllipsis = true;
            resources.ApplyResources(this.m_labelLastSaveTime, "m_labelLastSaveTime");
            this.m_labelLastSaveTime.BackColor = SystemColors.Control;
            this.m_labelLastSaveTime.Name = "m_labelLastSaveTime";
            // 
            // m_labelLastSave
            // 
            this.m_labelLastSave.AutoEllipsis = true;
            resources.ApplyResources(this.m_labelLastSave, "m_labelLastSave");
            this.m_labelLastSave.Name = "m_labelLastSave";
            this.m_labelLastSave.SizeChanged += new EventHandler(this.LabelLastSave_SizeChanged);
            // 
            // m_labelCentralFileValue
            // 
            resources.ApplyResources(this.m_labelCentralFileValue, "m_labelCentralFileValue");
            this.m_labelCentralFileValue.Name = "m_labelCentralFileValue";
            this.m_labelCentralFileValue.MouseHover += new EventHandler(this.LabelCentralFileValue_MouseHover);
            // 
            // m_labelCentralFile
            // 
            resources.ApplyResources(this.m_labelCentralFile, "m_labelCentralFile");
            this.m_labelCentralFile.Name = "m_labelCentralFile";
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.m_dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.m_dataGridView.BackgroundColor = SystemColors.ControlLightLight;
            this.m_dataGridView.BorderStyle = BorderStyle.None;
            this.m_dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.ControlLight;
            dataGridViewCellStyle1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.m_dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.userColumn,
                this.actionColumn,
                this.centralAccessId,
                this.progressColumn,
                this.stepAndTime,
                this.LastSTCTime});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.m_dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_dataGridView.EnableHeadersVisualStyles = false;
            this.m_dataGridView.GridColor = SystemColors.ControlLightLight;
            this.m_dataGridView.MultiSelect = false;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle3.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.m_dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dataGridView.RowHeadersVisible = false;
            this.m_dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_dataGridView.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.m_dataGridView.RowTemplate.Height = 18;
            this.m_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.Scroll += new ScrollEventHandler(this.DataGridView_Scroll);
            // 
            // userColumn
            // 
            this.userColumn.FillWeight = 69.72016F;
            resources.ApplyResources(this.userColumn, "userColumn");
            this.userColumn.Name = "userColumn";
            this.userColumn.ReadOnly = true;
            this.userColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // actionColumn
            // 
            this.actionColumn.FillWeight = 76.28416F;
            resources.ApplyResources(this.actionColumn, "actionColumn");
            this.actionColumn.Name = "actionColumn";
            this.actionColumn.ReadOnly = true;
            this.actionColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // centralAccessId
            // 
            resources.ApplyResources(this.centralAccessId, "centralAccessId");
            this.centralAccessId.Name = "centralAccessId";
            this.centralAccessId.ReadOnly = true;
            this.centralAccessId.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // progressColumn
            // 
            this.progressColumn.FillWeight = 101.5228F;
            resources.ApplyResources(this.progressColumn, "progressColumn");
            this.progressColumn.Name = "progressColumn";
            this.progressColumn.ReadOnly = true;
            this.progressColumn.Resizable = DataGridViewTriState.True;
            // 
            // stepAndTime
            // 
            this.stepAndTime.FillWeight = 152.4728F;
            resources.ApplyResources(this.stepAndTime, "stepAndTime");
            this.stepAndTime.Name = "stepAndTime";
            this.stepAndTime.ReadOnly = true;
            // 
            // LastSTCTime
            // 
            resources.ApplyResources(this.LastSTCTime, "LastSTCTime");
            this.LastSTCTime.Name = "LastSTCTime";
            this.LastSTCTime.ReadOnly = true;
            // 
            // CentralAccessPanel
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.m_panelHeader);
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_labelNoRevitSession);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new DrawingSize(0, 20);
            this.Name = "CentralAccessPanel";
            this.Resize += new EventHandler(this.CentralAccessPanel_Resize);
            this.m_panelHeader.ResumeLayout(false);
            this.m_panelHeader.PerformLayout();
            ((ISupportInitialize)(this.m_pictureBoxHistory)).EndInit();
            ((ISupportInitialize)(this.m_pictureBoxCollapse)).EndInit();
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            ((ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
