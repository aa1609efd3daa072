/*
 * Hosts the main window: three collapsible panels (central access, requests, notifications)
 * stacked in two nested split containers and kept in step with a shared Monitor. A WinForms timer
 * calls TimerTick, which runs Monitor.Refresh and then UpdateUI to add, rename, update or remove
 * tabs and rows from each link's RecordStatus, restyle rows on connection changes and route alerts
 * to the notification panel and balloon messages. Link data can also arrive as WM_COPYDATA in
 * DefWndProc. Collapse, splitter-drag and form-resize handlers share cached heights, buffered
 * FixedPanel values and m_formResizeStatus, and set the form height to frame height plus the three
 * panel heights plus both splitter widths. A custom MinimumSize keeps the form minimum inside the
 * screen working area.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Properties;
using System.Collections.Generic;
using System.Text;

namespace ShareMonitor.UI
{
    /// <summary>
    /// Static fields back the IsActive, MainFormHandle and IsNotMinimized properties, so other
    /// classes can read focus, handle and minimized state without a reference to the form.
    /// </summary>
    public class MainForm : Form
    {
      #region -------- constructor -------------------

        /// <summary>
        /// Construct the MainForm.
        /// </summary>
        public MainForm(Monitor instance)
        {
            // CommonSetting.IsAppActived stays true for the whole construction and is set back to
            // false once the layout baselines below are recorded.
            CommonSetting.IsAppActived = true;
            // The monitor must be stored before InitializeTabPage and StartTimer, which both read
            // its link set.
            m_monitor = instance;
            //enble double buffer of main form
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            //set style of draw control. 
            this.SetStyle(ControlStyles.UserPaint, true);
            // ResizeRedraw repaints the whole client area on every resize; together with UserPaint
            // and OptimizedDoubleBuffer the form paints itself through an off-screen buffer.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Creates the panels, split containers, tool bar and status strip; every step below
            // reads them, so it has to run first.
            InitializeComponent();
            // Reading Handle forces the window handle to be created now; the static copy is what
            // MainFormHandle returns.
            s_mainFormHandle = this.Handle; //get current handle of this Program.

            // Record the DPI of the screen.
            Graphics theGraphics = this.CreateGraphics();
            // Horizontal DPI of the form's Graphics, stored globally in CommonSetting.DPINumber.
            CommonSetting.DPINumber = theGraphics.DpiX;

            // Tabs and request rows for links already known at startup are added before the first
            // timer tick.
            this.InitializeTabPage();
            // The timer starts here, so UpdateUI runs only after the controls and the link tabs
            // exist.
            this.StartTimer();
            // Initial top-most state comes from the options; later changes arrive through
            // ShareOptions.IsChangedTop in UpdateUI.
            this.TopMost = ShareOptions.General.IsOnTop;

            // Baseline sizes kept in the static s_sizeStorage; panel values are content heights,
            // i.e. Height minus GetHeaderHight.
            s_sizeStorage.lastMainHeight = this.Height;
            s_sizeStorage.lastMainWidth = this.Width;
            // The standard value keeps the initial content height while the last value starts
            // equal to it.
            s_sizeStorage.lastCFA = this.m_centralAccessPanel.Height - this.m_centralAccessPanel.GetHeaderHight();
            s_sizeStorage.standardCFA = s_sizeStorage.lastCFA;
            s_sizeStorage.lastETR = this.m_requestPanel.Height - this.m_requestPanel.GetHeaderHight();
            s_sizeStorage.standardETR = s_sizeStorage.lastETR;
            s_sizeStorage.lastNotification = this.m_notificationPanel.Height - this.m_notificationPanel.GetHeaderHight();
            s_sizeStorage.standardNotification = s_sizeStorage.lastNotification;
            // Only the constructor writes m_previousMainHeight.
            m_previousMainHeight = this.Height;

            CommonSetting.IsAppActived = false;
            // From here UpdateFixedPanel is allowed to change FixedPanel; before this it returns
            // at once.
            m_finishedInit = true;

            // put the release year into the title
            this.Text = string.Format(this.Text, "2027");
        }

        #endregion

      #region -------- Member Actions --------------


        /// <summary>
        /// Load handler: announces this window to matching peer windows, caches the frame height,
        /// wires the panel and split container events, sets the initial collapse state and raises
        /// the minimum width.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        { 
            // The main window will search for the now hidden controlwindow that is only used to communicate
            // event handlers.  The control window and the main window will communicate change memerization
            // and tell each other when to quit.

            Win32API.EnumWindows(EnumWindowsHandler, this.Handle);
            // Cached once here; GetHeight and both minimum-height handlers add this cached value
            // rather than measuring again.
            m_cachedMinFrameHeight = this.GetFrameMinimumHeight();

            // The two minimum-height events keep the form's MinimumSize in line with the outer
            // split container's minimum height.
            m_splitContainerTotal.MinimumHeightChanging += new EventHandler<HeightChangeEventArgs>(
                this.m_splitContainerTotal_MinimumHeightChanging);
            m_splitContainerTotal.MinimumHeightChanged += new EventHandler<HeightChangeEventArgs>(
                this.m_splitContainerTotal_MinimumHeightChanged);
            // Each panel's Collapsed event resizes the form so the toggled panel's future height
            // fits without squeezing the others.
            m_centralAccessPanel.Collapsed += new EventHandler<CollapseEventArgs>(this.m_centralAccessPanel_Collapsed);
            m_requestPanel.Collapsed += new EventHandler<CollapseEventArgs>(this.m_requestPanel_Collapsed);
            m_notificationPanel.Collapsed += new EventHandler<CollapseEventArgs>(this.m_notificationPanel_Collapsed);

            // Splitter drags hold collapse/expand requests until the drag ends.
            m_splitContainerTotal.SplitBeginHandler += new EventHandler(this.m_splitContainerTotal_SplitBeginHandler);
            m_splitContainerTotal.SplitEndHandler += new EventHandler(this.m_splitContainerTotal_SplitEndHandler);
            m_splitContainerDownTwo.SplitBeginHandler += new EventHandler(m_splitContainerDownTwo_SplitBeginHandler);
            m_splitContainerDownTwo.SplitEndHandler += new EventHandler(m_splitContainerDownTwo_SplitEndHandler);

            // Collapsing the outer container pins the maximum height; either container collapsing
            // re-sizes the form.
            m_splitContainerTotal.Collapsed += new EventHandler<CollapseEventArgs>(this.m_splitContainerTotal_Collapsed);
            m_splitContainerDownTwo.Collapsed += new EventHandler<CollapseEventArgs>(this.m_splitContainerDownTwo_Collapsed);

            // Lets both split containers pick up the panels placed in them by InitializeComponent.
            this.m_splitContainerTotal.UpdateContainedControls();
            this.m_splitContainerDownTwo.UpdateContainedControls();

            // Initial state: only the central access panel is open; these calls come after the
            // subscriptions so any Collapsed events they raise reach the handlers above.
            m_requestPanel.Collapse();
            m_notificationPanel.Collapse();
            m_centralAccessPanel.Expand(false);

            // update minimumsize
            Size miniSize = m_centralAccessPanel.GetMiniSize();
            // Target minimum width is the central panel's mini width plus a DPI-converted 100,
            // raised to at least a DPI-converted 355; with already-converted values a mini width
            // of 200 gives 300, which is raised to 355.
            int targetMinWidth = miniSize.Width + (int)CommonSetting.ConvertToDpiLength(100);
            if (targetMinWidth < CommonSetting.ConvertToDpiLength(355))
            {
                targetMinWidth = (int)CommonSetting.ConvertToDpiLength(355);
            }
            int sourceMinWidth = this.MinimumSize.Width;
            // The minimum width is only ever raised here, never lowered; the form is widened first
            // when it is narrower than the new minimum.
            if (sourceMinWidth < targetMinWidth)
            {
                if (Width < targetMinWidth)
                {
                    Width = targetMinWidth;
                }

                // Goes through the overridden MinimumSize setter, which clamps to the screen
                // working area.
                MinimumSize = new Size(targetMinWidth, MinimumSize.Height);
            }
        }

        /// <summary>
        /// EnumWindows callback; lParam carries this form's handle. Every path returns true, so
        /// enumeration continues across all top-level windows and each matching window gets the
        /// start message.
        /// </summary>
        private bool EnumWindowsHandler(IntPtr hWnd, IntPtr hWndWsm)
        {
            // Skips this form's own window.
            if (hWnd == hWndWsm)
            {
                return true;
            }

            int titleLength = Win32API.GetWindowTextLength(hWnd);
            // Windows with no title can never match, so the text is not read.
            if (titleLength <= 0)
            {
                return true;
            }
            
            // Capacity is the title length plus one for the terminating null that GetWindowText
            // writes.
            StringBuilder stringBuilder = new StringBuilder(titleLength + 1);
            // A zero or negative result means no text was copied, so the window is skipped.
            if (Win32API.GetWindowText(hWnd, stringBuilder, stringBuilder.Capacity) <= 0)
            {
                return true;
            }

            if (IsWSMAddonWindow(stringBuilder.ToString()))
            {
                SendStartupMessage(hWnd);
            }

            return true;
        }

        /// <summary>
        /// Accepts a title only when it ends with "Monitor" and the text before the first "Monitor"
        /// parses as a GUID, e.g. a GUID string directly followed by Monitor; a title of just
        /// "Monitor" gives an empty prefix and is rejected.
        /// </summary>
        private bool IsWSMAddonWindow(string title)
        {
            string keyWord = "Monitor";
            if (!title.EndsWith(keyWord))
            {
                return false;
            }

            // The parsed GUID is discarded; only the success of the parse matters.
            return Guid.TryParse(title.Substring(0, title.IndexOf(keyWord)), out Guid _);
        }

        private static void SendStartupMessage(IntPtr hWndWsmAddon)
        {
            // RegisterWindowMessage returns the same id for the same string in every process, so a
            // receiver that registers this name recognises the message.
            int startupMessageId = Win32API.RegisterWindowMessage("JALRANIX_WSM_MONITOR_START");
            // SendNotifyMessage does not wait for a window on another thread to process the
            // message, so startup does not block on the peer.
            Win32API.SendNotifyMessage(hWndWsmAddon, (uint)startupMessageId, UIntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Dragging the lower splitter holds collapse/expand requests on all three panels.
        /// </summary>
        void m_splitContainerDownTwo_SplitBeginHandler(object sender, EventArgs e)
        {
            DelayCollapseExpand(true);
        }

        void m_splitContainerDownTwo_SplitEndHandler(object sender, EventArgs e)
        {
            DelayCollapseExpand(false);
            // After the drag, requests held during it are applied, then FixedPanel and the form
            // height are recomputed.
            this.RestoreDelayedCollapseExpand();
        }

      #endregion

      #region -------- Override Method --------------

        /// <summary>
        /// WM_COPYDATA is handled here and not passed to the base; WM_NCPAINT is passed on first
        /// and then refreshes header colors.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case Win32API.WM_COPYDATA:
                    // lParam points to a COPYDATASTRUCT whose lpData holds a marshaled LinkInfo,
                    // which is copied into a managed struct and merged into the link set.
                    Win32API.COPYDATASTRUCT data =
                        (Win32API.COPYDATASTRUCT)m.GetLParam(typeof(Win32API.COPYDATASTRUCT));
                    Win32API.LinkInfo info = (Win32API.LinkInfo)Marshal.PtrToStructure(data.lpData, typeof(Win32API.LinkInfo));
                    m_monitor.LinkSet.UpdateLinkSet(info);
                    break;
                case WM_NCPAINT:
                    // The base paints the frame first so the active state read in
                    // SwitchPanesActiveState matches what was drawn.
                    base.DefWndProc(ref m);
                    this.SwitchPanesActiveState();
                    break;
                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// WM_NCACTIVATE is handled after the base call, once the caption has switched state, so
        /// the header colors follow the caption.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case Win32API.WM_NCACTIVATE:
                    this.SwitchPanesActiveState();
                    break;
            }
        }

      #endregion

      #region -------- other Method ----------------

        /// <summary>
        /// Fills the central access tabs and request rows for every existing link and marks each as
        /// Open, so UpdateUI treats them as already shown.
        /// </summary>
        private void InitializeTabPage()
        {
            int linkSetCount = m_monitor.LinkSet.LinkSet.Count;
            // With no links the session panel is shown instead of tabs.
            if (linkSetCount <= 0)
            {
                m_centralAccessPanel.SetRevitSessionPanel(true);
                return;
            }

            foreach (SharingLink link in m_monitor.LinkSet.LinkSet)
            {
                m_centralAccessPanel.AddTabPage(link);
                link.RecordStatus = RecordStatus.Open;
                m_requestPanel.AddRows(link);
            }

            // The last link in the list is redrawn; for an empty list the method has already
            // returned.
            m_centralAccessPanel.Redraw(m_monitor.LinkSet.LinkSet[m_monitor.LinkSet.LinkSet.Count - 1]);
        }

        /// <summary>
        /// Creates the form timer with its interval taken from the general options; the Tick
        /// handler is attached right after Start, before the first interval can pass on the UI
        /// thread.
        /// </summary>
        private void StartTimer()
        {
            m_formTimer = new Timer();
            m_formTimer.Enabled = true;
            m_formTimer.Interval = ShareOptions.General.Interval;
            m_formTimer.Start();
            m_tickCount = 0;
            this.m_formTimer.Tick += new EventHandler(this.TimerTick);
        }

        /// <summary>
        /// Ticks are counted; refresh and UI update run only from the second tick.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            ++m_tickCount;

            // m_tickCount is never reset, so the first tick is skipped and every later tick
            // refreshes.
            if (m_tickCount >= 2)
            {
                m_monitor.Refresh();
                // Records the minimized state in the static size storage on each refreshing tick.
                if (this.WindowState == FormWindowState.Minimized)
                {
                    s_sizeStorage.isMin = true;
                }
                else
                {
                    s_sizeStorage.isMin = false;
                }

                // Any exception from UpdateUI is swallowed, so the timer keeps ticking and the
                // next tick tries again.
                try
                {
                    UpdateUI();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Per-tick UI sync: drop duplicate or orphaned links, periodically refresh the time-span
        /// text, apply option changes, then process each link by RecordStatus and connection state,
        /// then route alerts and finally clear closed links.
        /// </summary>
        private void UpdateUI() 
        {
            // Runs first so links it marks Close are removed from the panels in the switch below
            // during this same call.
            RemoveInvalidLink();
            ++m_numberLastSTCTimeSpan;

            // Threshold is ticks per second times 60; with a 500 ms interval it is 2 * 60 = 120,
            // so the update runs on the 121st call, roughly once a minute. For intervals over 1000
            // ms the cast gives 0 and the update runs on every call.
            if (m_numberLastSTCTimeSpan > (int)(1000d / ShareOptions.General.Interval) * 60)
            {
                m_centralAccessPanel.UpdateLastSTCTimeSpan();
                m_numberLastSTCTimeSpan = 0;
            }

            // Clears the request header only once when the last tab page has gone, then resets the
            // flag.
            if (CommonSetting.IsTagpageChanged == true && false == CommonSetting.HasTabPage)
            {
                CommonSetting.IsTagpageChanged = false;
                m_requestPanel.SetHeaderPanelEmpty();
            }

            // The options flag is consumed once: the form and every panel history pick up the new
            // top-most value and the form is activated.
            if (ShareOptions.IsChangedTop)
            {
                ShareOptions.IsChangedTop = false;
                this.TopMost = ShareOptions.General.IsOnTop;
                m_requestPanel.SetHistoryOnTop(ShareOptions.General.IsOnTop);
                m_centralAccessPanel.SetHistoryOnTop(ShareOptions.General.IsOnTop);
                m_notificationPanel.SetHistoryOnTop(ShareOptions.General.IsOnTop);
                this.Activate();
            }

            // Set when any link is closed this call, so ClearLinks runs once after the loop
            // instead of changing the list during it.
            bool isLinkDelete = false;

            if (m_monitor.LinkSet.LinkSet.Count == 0)
            {
                m_centralAccessPanel.SetRevitSessionPanel(true);
            }

            // Index-based loop over the link list; links are not removed here, only marked.
            for (int i = 0; i < m_monitor.LinkSet.LinkSet.Count; ++i)
            {
                SharingLink link = m_monitor.LinkSet.LinkSet[i];

                // A changed session head rechecks every request that is not closed; otherwise only
                // requests in the change set are rechecked.
                if (0 < link.ChangedSessionHeadDic.Count)
                {
                    foreach (Request request in link.RequestSet)
                    {
                        if (RecordStatus.Close == request.RecordStatus)
                        {
                            continue;
                        }
                        link.CheckRequestUsers(request, true);
                    }
                }
                else if (0 < link.ChangeRequestSet.Count)
                {
                    foreach (Request request in link.ChangeRequestSet)
                    {
                        link.CheckRequestUsers(request, true);
                    }
                }

                switch (link.RecordStatus)
                {
                    // New: add tab and rows and mark Open; if adding fails the partly added tab is
                    // removed and the status stays New, so the next tick retries.
                    case RecordStatus.New:
                        try
                        {
                            m_centralAccessPanel.AddTabPage(link);
                            m_requestPanel.AddRows(link);
                            link.RecordStatus = RecordStatus.Open;
                        }
                        catch (Exception)
                        {
                            m_centralAccessPanel.RemoveTabPage(link.ID);
                        }
                        break;
                    // InitializeStart moves to Initializing so the text change happens only once.
                    case RecordStatus.InitializeStart:
                        m_centralAccessPanel.ChangeNoRevitSessionText();
                        link.RecordStatus = RecordStatus.Initializing;
                        break;
                    // Close removes the tab and rows; the link itself stays in the list until
                    // ClearLinks after the loop.
                    case RecordStatus.Close:
                        m_centralAccessPanel.RemoveTabPage(link.ID);
                        m_requestPanel.DeleteRows(link);
                        isLinkDelete = true;
                        break;
                    // Rename updates the tab text and returns the link to Open.
                    case RecordStatus.Rename:
                        m_centralAccessPanel.RenameTabPage(link);
                        link.RecordStatus = RecordStatus.Open;
                        break;
                    // Open links refresh both panels; errors are swallowed so one bad link does
                    // not stop the others.
                    case RecordStatus.Open:
                        try
                        {
                            m_centralAccessPanel.UpdateData(ref link);
                            m_requestPanel.UpdateData(link);
                        }
                        catch (Exception)
                        {
                        }

                        break;
                }

                // IsCFSLastTime holds the connection state from the previous call, so the four
                // cases are: still connected, newly connected, newly disconnected and still
                // disconnected (no action).
                if (link.IsCFSConnected)
                {
                    if (link.IsCFSLastTime)
                    {
                        // While still connected, rows are restyled only for non-closed links with
                        // pending session or request changes.
                        if ((RecordStatus.Close != link.RecordStatus) && (0 < link.ChangedSessionHeadDic.Count || 0 < link.ChangeRequestSet.Count))
                        {
                            m_centralAccessPanel.ChangeRowStyle(link);
                            m_requestPanel.ChangeRowStyle(link);
                        }
                    }
                    else
                    {
                        // Newly connected: rows are restyled and the request header is reset with
                        // 0.
                        m_centralAccessPanel.ChangeRowStyle(link);
                        m_requestPanel.ChangeRowStyle(link);
                        m_requestPanel.SetHeaderPanel(0);
                    }
                }
                else
                {
                    if (link.IsCFSLastTime)
                    {
                        // Newly disconnected: rows turn gray and both headers are emptied.
                        m_centralAccessPanel.GrayRow(link);
                        m_centralAccessPanel.SetHeaderPanelEmpty(link);

                        m_requestPanel.GrayRow(link);
                        m_requestPanel.SetHeaderPanelEmpty();
                    }
                }

                // Saves this call's state for the transition check on the next call.
                link.IsCFSLastTime = link.IsCFSConnected;
            }

            // Link and performance alerts are copied into one list, so the ClearAlerts calls
            // inside and after the loop do not change the collection being enumerated.
            List<Alert> tempAlert = new List<Alert>();
            tempAlert.AddRange(m_monitor.LinkSet.Alerts);
            tempAlert.AddRange(Monitor.Performance.Alerts);
            foreach (Alert alert in tempAlert)
            {
                // Update alerts are retired: removed from the panel by type, closed, their balloon
                // closed by ID and added to the history list.
                if (RecordStatus.Update == alert.Status)
                {
                    m_notificationPanel.RemoveItem(alert.Type);
                    alert.Status = RecordStatus.Close;
                    BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.Unknown, alert.ID);
                    NotificationHistoryDlg.m_alerts.Add(alert);
                }
                else
                {
                    // New or Waiting alerts go to the notification panel unless they are Crash or
                    // Unknown; every alert that is not Update gets a system warning and is marked
                    // Open.
                    if (RecordStatus.New == alert.Status || RecordStatus.Waiting == alert.Status)
                    {
                        if (AlertType.Crash != alert.Type && AlertType.Unknown != alert.Type)
                        {
                            m_notificationPanel.AddItem(alert);
                        }
                    }

                    BalloonMessagesDlg.AddSystemWarning(alert);
                    Monitor.Performance.ClearAlerts();
                    alert.Status = RecordStatus.Open;
                }
            }

            // Both alert lists are emptied each call, so an alert is handled only in the call it
            // arrives.
            m_monitor.LinkSet.ClearAlerts();
            // Performance alerts closed in the loop leave their list even when no other alert
            // came this tick.
            Monitor.Performance.ClearAlerts();

            // Closed links are cleared only after both loops have finished with the list.
            if(isLinkDelete)
            {
                m_monitor.LinkSet.ClearLinks();
            }
        }

        /// <summary>
        /// Handler for the central panel's redraw event: redraws only the first link whose ID
        /// matches, graying it when disconnected; an unknown ID does nothing.
        /// </summary>
        private void CentralAccessPanel_ReDrawCentralAccess(long redrawSharingLinkId)
        {
            foreach (SharingLink link in m_monitor.LinkSet.LinkSet)
            {
                if (redrawSharingLinkId == link.ID)
                {
                    m_centralAccessPanel.Redraw(link);

                    if (!link.IsCFSConnected)
                    {
                        m_centralAccessPanel.GrayRow(link);
                        m_centralAccessPanel.SetHeaderPanelEmpty(link);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Closing the form closes the monitor.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_monitor.Close();
        }

        /// <summary>
        /// Opens the request history dialog over the whole link set.
        /// </summary>
        private void RequestPanel_ShowRequestHistory()
        {
            m_requestPanel.ShowRequestHistoryDlg(m_monitor.LinkSet);
        }

        /// <summary>
        /// Activation and deactivation both re-read the caption state rather than trusting the
        /// event direction.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            this.SwitchPanesActiveState();
        }

        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            this.SwitchPanesActiveState();
        }

        /// <summary>
        /// Changes the panes to active or inactive based on the window focus state.
        /// </summary>
        private void SwitchPanesActiveState()
        {
            // GetWindowInfo fills dwWindowStatus, which equals WS_ACTIVECAPTION when the window's
            // caption is active.
            Win32API.WINDOWINFO woiWindowInformation = new Win32API.WINDOWINFO();
            Win32API.GetWindowInfo(Handle, out woiWindowInformation);
            bool focused = Win32API.WS_ACTIVECAPTION == woiWindowInformation.dwWindowStatus;

            //don't need change head color.
            if (s_isActive == focused)
            {
                return;
            }

            // Header colors of all three panels are updated together only when the state flips.
            s_isActive = focused;
            m_centralAccessPanel.SetHeaderColor(s_isActive);
            m_requestPanel.SetHeaderColor(s_isActive);
            m_notificationPanel.SetHeaderColor(s_isActive);
        }

        /// <summary>
        /// Remove the invalid link.
        /// </summary>
        private void RemoveInvalidLink()
        {
            //Remove same link.
            for (int i = 0; i < m_monitor.LinkSet.LinkSet.Count - 1; ++i)
            {
                // Closed links are not used as the reference; every later link equal by == to an
                // open one is marked Close, so only the first of a group of equal links stays
                // open.
                if (RecordStatus.Close != m_monitor.LinkSet.LinkSet[i].RecordStatus)
                {
                    for (int j = i + 1; j < m_monitor.LinkSet.LinkSet.Count; ++j)
                    {
                        if (m_monitor.LinkSet.LinkSet[i] == m_monitor.LinkSet.LinkSet[j])
                        {
                            m_monitor.LinkSet.LinkSet[j].RecordStatus = RecordStatus.Close;
                        }
                    }
                }
            }

            //If Revit closes without sending correct messages.
            List<string> invalidWindows = new List<string>();
            // Titles in FormsTitleDic whose window no longer exists close every link with a
            // matching CommandGUID and write a close session entry.
            foreach (string title in m_monitor.LinkSet.FormsTitleDic.Keys)
            {
                // FindWindow with a null class name matches by window title only; Zero means no
                // such window.
                IntPtr pWindow = Win32API.FindWindow(null, title);
                if (IntPtr.Zero == pWindow)
                {
                    foreach (SharingLink link in m_monitor.LinkSet.LinkSet)
                    {
                        if (link.CommandGUID == title)
                        {
                            link.RecordStatus = RecordStatus.Close;
                            link.WriteCloseSession();
                        }
                    }

                    // Missing titles are gathered and removed after the loop, since the
                    // dictionary's keys cannot change while being enumerated.
                    invalidWindows.Add(title);
                }
            }

            if (0 != invalidWindows.Count)
            {
                for (int icount = 0; icount < invalidWindows.Count; ++icount)
                {
                    m_monitor.LinkSet.FormsTitleDic.Remove(invalidWindows[icount]);
                }
            }
        }

        private void m_splitContainerTotal_Collapsed(object sender, CollapseEventArgs e)
        {
            // Collapsing the outer container caps the height at GetMinimumHeight with width
            // unbounded; expanding sets (0, 0), which removes the maximum.
            if (e.ToCollapse)
            {
                // Prevent anchored without sizeable
                this.MaximumSize = new System.Drawing.Size(int.MaxValue, GetMinimumHeight());
            }
            else
            {
                this.MaximumSize = new System.Drawing.Size(0, 0);
            }

            // The form height is then recomputed from the current panel heights.
            UpdateHeight();
        }

        private void m_splitContainerDownTwo_Collapsed(object sender, CollapseEventArgs e)
        {
            UpdateHeight();
        }

        /// <summary>
        /// Start of an outer splitter drag: saves the form height, FixedPanel values and panel
        /// heights, then frees the outer container and fixes one lower panel so the drag moves
        /// space between central access and the lower pair.
        /// </summary>
        private void m_splitContainerTotal_SplitBeginHandler(object sender, EventArgs e)
        {
            // Collapse and expand requests are held during the drag and applied in
            // m_splitContainerTotal_SplitEndHandler.
            DelayCollapseExpand(true);

            // Read by OnSizeChanged to undo form growth caused by the drag.
            m_splitContainer1SplitterMoving = true;
            m_cachedHeightForSplitContainer1SplitMove = this.Height;

            // Record FixedPanel.
            m_splitContainer1FixedPanelBuffer = this.m_splitContainerTotal.FixedPanel;
            m_splitContainer2FixedPanelBuffer = this.m_splitContainerDownTwo.FixedPanel;

            // Only these cached panel heights are written in this method.
            m_cachedCollapsibleCtrl1Height = this.m_centralAccessPanel.Height;
            m_cachedCollapsibleCtrl2Height = this.m_requestPanel.Height;

            // FixedPanel None lets both outer panels change during the drag.
            m_splitContainerTotal.FixedPanel = FixedPanel.None;
            // A collapsed request panel keeps Panel1 fixed; in both other cases Panel2, the
            // notification panel, is fixed.
            if (this.m_requestPanel.IsCollapsed)
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel1;
            }
            else if (m_requestPanel.Height == m_requestPanel.MinimumHeight)
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel2;
            }
            else
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel2;
            }

            // Panel2MinSize is saved only while the request panel is expanded and restored under
            // the same condition at drag end.
            if (!m_requestPanel.IsCollapsed)
            {
                m_cachedSplitContainer1Panel2MinSize = this.m_splitContainerTotal.Panel2MinSize;
            }
        }

        /// <summary>
        /// Restores the FixedPanel values and minimum size saved at drag start, clears the drag
        /// flag and applies delayed collapse/expand requests.
        /// </summary>
        private void m_splitContainerTotal_SplitEndHandler(object sender, EventArgs e)
        {
            this.m_splitContainerTotal.FixedPanel = m_splitContainer1FixedPanelBuffer;
            this.m_splitContainerDownTwo.FixedPanel = m_splitContainer2FixedPanelBuffer;
            if (!m_requestPanel.IsCollapsed)
            {
                this.m_splitContainerTotal.Panel2MinSize = m_cachedSplitContainer1Panel2MinSize;
            }

            m_splitContainer1SplitterMoving = false;
            DelayCollapseExpand(false);
            this.RestoreDelayedCollapseExpand();
        }

        /// <summary>
        /// During an outer splitter drag with no form resize in progress, any growth of the form is
        /// undone by taking it from the notification panel and the form height.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // When draging splitter, the SplitContainer will compulsory adjust the height of its Panel2.
            // This section of codes prevent the abnormal GUI behavior.
            if (m_splitContainer1SplitterMoving && (FormResizeStatus.None == m_formResizeStatus))
            {
                // E.g. cached 600, now 620: heightChanged is 20, the notification panel loses 20
                // and the form goes back to 600; shrinking is left as is.
                int heightChanged = this.Height - m_cachedHeightForSplitContainer1SplitMove;
                if (this.Height > m_cachedHeightForSplitContainer1SplitMove)
                {
                    this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel1;
                    m_notificationPanel.Height -= heightChanged;
                    Height -= heightChanged;
                }
            }
        }

        /// <summary>
        /// The form height is computed from the panel's future height before the panel itself is
        /// resized, so the other panels keep their heights.
        /// </summary>
        private void m_centralAccessPanel_Collapsed(object sender, CollapseEventArgs e)
        {
            this.UpdateHeight(e.FutureHeight, this.m_requestPanel.Height, this.m_notificationPanel.Height);

            this.m_centralAccessPanel.Height = e.FutureHeight;
        }

        /// <summary>
        /// Fixes the central and notification panels so only the request panel's space changes,
        /// then sizes the form, moves the lower splitter to the new request height and reapplies
        /// the saved notification height.
        /// </summary>
        private void m_requestPanel_Collapsed(object sender, CollapseEventArgs e)
        {
            m_splitContainerTotal.FixedPanel = FixedPanel.Panel1;
            m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel2;

            this.UpdateHeight(m_centralAccessPanel.Height, e.FutureHeight, m_notificationPanel.Height);

            int notificationSize = this.m_notificationPanel.Height;
            m_splitContainerDownTwo.SplitterDistance = e.FutureHeight;
            m_requestPanel.Height = e.FutureHeight;
            m_notificationPanel.Height = notificationSize;

            // The form height is computed again after the splitter move with the saved
            // notification height.
            this.UpdateHeight(m_centralAccessPanel.Height, e.FutureHeight, notificationSize);
        }

        /// <summary>
        /// Fixes the two panels above the notification panel so only its space changes; the form is
        /// sized before and after the panel height is set.
        /// </summary>
        private void m_notificationPanel_Collapsed(object sender, CollapseEventArgs e)
        {
            m_splitContainerTotal.FixedPanel = FixedPanel.Panel1;
            m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel1;
            UpdateHeight(m_centralAccessPanel.Height, m_requestPanel.Height, e.FutureHeight);

            m_notificationPanel.Height = e.FutureHeight;
            UpdateHeight(m_centralAccessPanel.Height, m_requestPanel.Height, e.FutureHeight);

            // The lower splitter is locked while the notification panel is collapsed and freed
            // when it expands.
            if (e.ToCollapse)
            {
                m_splitContainerDownTwo.IsSplitterFixed = true;
            }
            else
            {
                m_splitContainerDownTwo.IsSplitterFixed = false;
            }
        }

        /// <summary>
        /// Sets the form height from three given panel heights, letting callers use a future height
        /// before a panel has changed.
        /// </summary>
        private void UpdateHeight(int collapse1Height, int collapse2Height, int collapse3Height)
        {
            this.Height = this.GetHeight(collapse1Height, collapse2Height, collapse3Height);
        }

        private void UpdateHeight()
        {
            this.Height = this.GetHeight();
        }

        /// <summary>
        /// Frame height plus three panel heights plus two splitter widths; e.g. frame 80, panels
        /// 200, 20 and 20, splitters 4 and 4 give 328.
        /// </summary>
        private int GetHeight(int collapse1Height, int collapse2Height, int collapse3Height)
        {
            return m_cachedMinFrameHeight + collapse1Height + collapse2Height + collapse3Height +
                    m_splitContainerTotal.SplitterWidth + m_splitContainerDownTwo.SplitterWidth;
        }

        /// <summary>
        /// Uses the panels' current heights.
        /// </summary>
        private int GetHeight()
        {
            return this.GetHeight(this.m_centralAccessPanel.Height, this.m_requestPanel.Height, this.m_notificationPanel.Height);
        }

        /// <summary>
        /// The minimum height becomes cached frame height plus the new content minimum from the
        /// event.
        /// </summary>
        private void m_splitContainerTotal_MinimumHeightChanging(object sender, HeightChangeEventArgs e)
        {
            // The maximum is cleared so a raised minimum height does not collide with a maximum
            // pinned by m_splitContainerTotal_Collapsed.
            this.MinimumSize = new Size(this.MinimumSize.Width, m_cachedMinFrameHeight + e.ChangedSize);
            this.MaximumSize = new System.Drawing.Size(0, 0);
        }

        /// <summary>
        /// After the change, the minimum follows the outer container's final MinimumHeight.
        /// </summary>
        private void m_splitContainerTotal_MinimumHeightChanged(object sender, HeightChangeEventArgs e)
        {
            this.MinimumSize = new Size(this.MinimumSize.Width, m_cachedMinFrameHeight + m_splitContainerTotal.MinimumHeight);
        }

        /// <summary>
        /// Non-client height (Size minus ClientSize) plus the tool bar and the status strip, i.e.
        /// everything outside the split containers.
        /// </summary>
        private int GetFrameMinimumHeight()
        {
            int heightDifference = this.Size.Height - this.ClientSize.Height;

            return heightDifference + m_toolBar.Height + this.statusStripBottom.Height;
        }

        /// <summary>
        /// Height with every panel at its collapsed height, used as the maximum while the outer
        /// container is collapsed.
        /// </summary>
        private int GetMinimumHeight()
        {
            return this.GetFrameMinimumHeight() + m_centralAccessPanel.CollapsedHeight + m_requestPanel.CollapsedHeight +
                m_notificationPanel.CollapsedHeight + m_splitContainerTotal.SplitterWidth + m_splitContainerDownTwo.SplitterWidth;
        }

        /// <summary>
        /// Starts a user resize once: saves FixedPanel values and height, marks Beginning and tells
        /// the outer container the form is resizing; a Begin while a resize is already tracked is
        /// ignored.
        /// </summary>
        private void MainForm_ResizeBegin(object sender, EventArgs e)
        {
            if (m_formResizeStatus != FormResizeStatus.None)
            {
                return;
            }

            //Record FixedPanel.
            this.m_splitContainer1FixedPanelBuffer = this.m_splitContainerTotal.FixedPanel;
            this.m_splitContainer2FixedPanelBuffer = this.m_splitContainerDownTwo.FixedPanel;

            m_cachedHeightForOnResize = this.Height;
            m_formResizeStatus = FormResizeStatus.Beginning;
            m_splitContainerTotal.IsParentFormResizing = true;
            m_notificationPanel.UpdateCachedExpandedHeight();
        }

        /// <summary>
        /// Finishes a user resize under suspended layout: refreshes cached expanded heights,
        /// resizes containers and form, returns the status to None, restores the saved FixedPanel
        /// values and re-expands the central panel when the splitter left it too short.
        /// </summary>
        private void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            // A call while the status is already Ending returns at once.
            if (FormResizeStatus.Ending == m_formResizeStatus)
            {
                return;
            }

            this.SuspendLayout();

            m_formResizeStatus = FormResizeStatus.Ending;
            m_splitContainerTotal.IsParentFormResizing = false;
            m_centralAccessPanel.UpdateCachedExpandedHeight();
            m_requestPanel.UpdateCachedExpandedHeight();
            m_notificationPanel.UpdateCachedExpandedHeight();

            // When the lower panels need more than the lower container's height, Panel2 is fixed
            // before the heights are recomputed.
            if (this.GetSplitContainer2Height() > this.m_splitContainerDownTwo.Height)
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel2;
            }

            // The form height is set, both containers are sized from their panels, then the form
            // height is set again from the resulting panel heights.
            this.UpdateHeight(this.m_centralAccessPanel.Height, this.m_requestPanel.Height, this.m_notificationPanel.Height);
            this.UpdateSplitContainer1Height();
            this.UpdateSplitContainer2Height();
            this.UpdateHeight(this.m_centralAccessPanel.Height, this.m_requestPanel.Height, this.m_notificationPanel.Height);
            m_formResizeStatus = FormResizeStatus.None;
            this.ResumeLayout();

            // The FixedPanel values recorded in MainForm_ResizeBegin are restored only after the
            // final layout.
            this.m_splitContainerTotal.FixedPanel = m_splitContainer1FixedPanelBuffer;
            this.m_splitContainerDownTwo.FixedPanel = m_splitContainer2FixedPanelBuffer;

            // Check the size and collapse the central access
            if (this.m_splitContainerTotal.SplitterDistance < this.m_centralAccessPanel.MinimumExpandedHeight && !m_centralAccessPanel.IsCollapsed)
            {
                // Runs when the outer splitter distance is below the central panel's minimum
                // expanded height and the panel is not collapsed.
                this.m_centralAccessPanel.Expand(false);
            }
        }

        /// <summary>
        /// Every resize applies the quick-resize correction and then resizes the central panel's
        /// tab pages.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            this.UpdateLayoutIfResizeQuickly();
            m_centralAccessPanel.SetTabPageSize();
        }

        /// <summary>
        /// It is a complicated routine to resize this panel, especially when user resize the
        /// application window quickly. This function is used to solve the issue.
        /// </summary>
        private void UpdateLayoutIfResizeQuickly()
        {
            // While a resize is tracked, any shortfall between wanted and actual height is taken
            // from the notification panel first, then the request panel, then the central panel.
            // Exceptions are swallowed.
            try
            {
                if (FormResizeStatus.None == m_formResizeStatus)
                {
                    return;
                }
                
                int size = this.m_splitContainerTotal.GetWantedHeight() + GetFrameMinimumHeight();
                // Negative difference means the form is already tall enough.
                int difference = size - this.Height;
                if (difference < 0)
                {
                    return;
                }

                // E.g. difference 50, notification 50 with minimum 20 gives 30 spare: notification
                // goes to 20 and 20 remains; with request 30 and minimum 20 (10 spare) it goes to
                // 20 and the central splitter and height lose the last 10.
                int thirdCollapse = m_notificationPanel.Height - m_notificationPanel.MinimumHeight;
                if (difference > thirdCollapse)
                {
                    this.m_notificationPanel.Height = this.m_notificationPanel.MinimumHeight;
                    difference = difference - thirdCollapse;

                    int secondCollapse = m_requestPanel.Height - m_requestPanel.MinimumHeight;
                    if (difference > secondCollapse)
                    {
                        this.m_splitContainerDownTwo.SplitterDistance = this.m_requestPanel.MinimumHeight;
                        this.m_requestPanel.Height = this.m_requestPanel.MinimumHeight;
                        difference -= secondCollapse;
                        this.m_splitContainerTotal.SplitterDistance = this.m_splitContainerTotal.SplitterDistance - difference;
                        this.m_centralAccessPanel.Height = this.m_centralAccessPanel.Height - difference;
                    }
                    else
                    {
                        this.m_splitContainerDownTwo.SplitterDistance = this.m_splitContainerDownTwo.SplitterDistance - difference;
                        this.m_requestPanel.Height = this.m_requestPanel.Height - difference;
                    }
                }
                else
                {
                    // The notification panel alone absorbs a shortfall no larger than its spare
                    // height.
                    this.m_notificationPanel.Height = this.m_notificationPanel.Height - difference;
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateSplitContainer1Height()
        {
            // Outer container height is central panel plus lower container plus one splitter
            // width.
            this.m_splitContainerTotal.Height = this.GetSplitContainer1Height();
        }

        private void UpdateSplitContainer2Height()
        {
            // Lower container height is request plus notification plus one splitter width.
            this.m_splitContainerDownTwo.Height = this.GetSplitContainer2Height();
        }

        private int GetSplitContainer1Height()
        {
            return this.m_centralAccessPanel.Height + this.m_splitContainerDownTwo.Height + this.m_splitContainerTotal.SplitterWidth;
        }

        private int GetSplitContainer2Height()
        {
            return this.m_requestPanel.Height + this.m_notificationPanel.Height + this.m_splitContainerDownTwo.SplitterWidth;
        }

        /// <summary>
        /// Reading this property also updates the static s_isNotMinimized behind IsNotMinimized.
        /// </summary>
        private bool IsMinimized
        {
            get 
            {
                bool isMinimized = FormWindowState.Minimized == this.WindowState;
                s_isNotMinimized = !isMinimized;
                return isMinimized;
            }
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);

            // Detects a change of minimized state against the cached value; m_cachedIsMinimized
            // starts false, so the first minimize is a change.
            if (m_cachedIsMinimized != this.IsMinimized)
            {
                m_cachedIsMinimized = this.IsMinimized;
                this.OnMinimizedStateChanged(this.IsMinimized);
            }
        }

        /// <summary>
        /// Only restoring from minimized applies collapse/expand requests held while minimized.
        /// </summary>
        protected virtual void OnMinimizedStateChanged(bool toMinimize)
        {
            if (!toMinimize)
            {
                RestoreDelayedCollapseExpand();
            }
        }
	    
        /// <summary>
        /// Each panel first applies its delayed collapse or expand, then FixedPanel and the form
        /// height are recomputed from the new state.
        /// </summary>
        private void RestoreDelayedCollapseExpand()
        {
            m_centralAccessPanel.UpdateDelayedStateSwitch();
            m_requestPanel.UpdateDelayedStateSwitch();
            m_notificationPanel.UpdateDelayedStateSwitch();

            UpdateFixedPanel();
            UpdateHeight();
        }

        private void UpdateFixedPanel()
        {
            // Before construction finishes FixedPanel keeps its designer values.
            if (!m_finishedInit)
            {
                return;
            }

            // When exactly one lower panel is collapsed, the expanded one becomes the unfixed
            // panel; when both are collapsed or both expanded this leaves the value as is.
            if (this.m_requestPanel.IsCollapsed && !m_notificationPanel.IsCollapsed)
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel1;
            }
            else if(!this.m_requestPanel.IsCollapsed && m_notificationPanel.IsCollapsed)
            {
                this.m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel2;
            }

            // Same rule for the outer container: the expanded side is left free to take size
            // changes.
            if(this.m_centralAccessPanel.IsCollapsed && !this.m_splitContainerDownTwo.IsCollapsed)
            {
                this.m_splitContainerTotal.FixedPanel = FixedPanel.Panel1;
            }
            else if(!this.m_centralAccessPanel.IsCollapsed && this.m_splitContainerDownTwo.IsCollapsed)
            {
                this.m_splitContainerTotal.FixedPanel = FixedPanel.Panel2;
            }

            // With both lower panels expanded and the request panel at its minimum expanded
            // height, Panel1 is fixed, overriding the result above.
            if (!m_requestPanel.IsCollapsed && !m_notificationPanel.IsCollapsed && m_requestPanel.MinimumExpandedHeight == m_requestPanel.Height)
            {
                m_splitContainerDownTwo.FixedPanel = FixedPanel.Panel1;
            }
        }

        /// <summary>
        /// Sets the same delay flag on all three panels; calls are paired true then false around
        /// splitter drags.
        /// </summary>
        private void DelayCollapseExpand( bool toDelay )
        {
            m_centralAccessPanel.NeedDelayCollapseExpand = toDelay;
            m_requestPanel.NeedDelayCollapseExpand = toDelay;
            m_notificationPanel.NeedDelayCollapseExpand = toDelay;
        }

        /// <summary>
        /// The minimum size lives in m_bufferMinWidth and m_bufferMinHeight; the getter returns
        /// them and the setter clamps and applies the value itself.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return new Size(this.m_bufferMinWidth, this.m_bufferMinHeight);
            }
            set
            {
                this.SetMinimumSizeCore(value);
            }
        }

        private void SetMinimumSizeCore(Size value)
        {
            // Setting the current value again does nothing and raises no event.
            if (value.Equals(this.MinimumSize))
            {
                return;
            }

            // Negative dimensions throw before any state changes.
            if ((value.Width < 0) || (value.Height < 0))
            {
                throw new ArgumentOutOfRangeException("MinimumSize");
            }

            // The requested size is clamped to the working area of the screen holding the form, so
            // the minimum never exceeds that screen.
            Rectangle bounds = base.Bounds;
            bounds.Size = value;
            bounds = ConstrainToBounds(Screen.GetWorkingArea(bounds), bounds);
            value = bounds.Size;
            this.m_bufferMinWidth = value.Width;
            this.m_bufferMinHeight = value.Height;

            // A non-empty MaximumSize is raised where it is smaller than the new minimum, keeping
            // maximum at least minimum.
            if (!this.MaximumSize.IsEmpty && !value.IsEmpty)
            {
                if (this.MaximumSize.Width < value.Width)
                {
                    this.MaximumSize = new Size(value.Width, this.MaximumSize.Height);
                }
                if (this.MaximumSize.Height < value.Height)
                {
                    this.MaximumSize = new Size(this.MaximumSize.Width, value.Height);
                }
            }

            // The form is grown in each dimension that is below the new minimum; larger dimensions
            // are kept.
            Size size2 = this.Size;
            if ((size2.Width < value.Width) || (size2.Height < value.Height))
            {
                this.Size = new Size(Math.Max(size2.Width, value.Width), Math.Max(size2.Height, value.Height));
            }

            // With a window handle, SetWindowPos re-applies the current location and size without
            // changing Z order or activating the window.
            if (base.IsHandleCreated)
            {
                // the initial MinimumSize is (0, 0)
                // so DefaultSize cannot be applied
                // see NoDFLTSIZE in Windows Forms Control.CreateParams
                Win32API.SetWindowPos(Handle, // target hwnd
                    IntPtr.Zero,
                    base.Location.X,           // X
                    base.Location.Y,           // Y
                    base.Size.Width,             // nWidth
                    base.Size.Height,            // nHeight
                    SWP_NOZORDER | SWP_NOACTIVATE);
            }

            // Raises MinimumSizeChanged after the stored values and window size are updated.
            this.OnMinimumSizeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Bounds already inside the area are returned unchanged. Otherwise size is capped at the
        /// area minus 2 in each dimension, then X and Y are shifted to fit.
        /// </summary>
        private static Rectangle ConstrainToBounds(Rectangle constrainingBounds, Rectangle bounds)
        {
            if (!constrainingBounds.Contains(bounds))
            {
                bounds.Size = new System.Drawing.Size(Math.Min(constrainingBounds.Width - 2, bounds.Width), 
                                                        Math.Min(constrainingBounds.Height - 2, bounds.Height));
                // E.g. area (0, 0, 1920, 1040) and bounds at X 100 with width 2000: width becomes
                // 1918, Right 2018 passes 1920, so X becomes 2.
                if (bounds.Right > constrainingBounds.Right)
                {
                    bounds.X = constrainingBounds.Right - bounds.Width;
                }
                else if (bounds.Left < constrainingBounds.Left)
                {
                    bounds.X = constrainingBounds.Left;
                }

                if (bounds.Bottom > constrainingBounds.Bottom)
                {
                    // Vertically the result sits one pixel above the area's bottom.
                    bounds.Y = constrainingBounds.Bottom - 1 - bounds.Height;
                }
                else if (bounds.Top < constrainingBounds.Top)
                {
                    bounds.Y = constrainingBounds.Top;
                }
            }

            return bounds;
        }

      #endregion


      #region -------- property -------------------

        /// <summary>
        /// Focus state from the last SwitchPanesActiveState call; true before any call.
        /// </summary>
        public static bool IsActive => s_isActive;

        /// <summary>
        /// Zero until a MainForm has been constructed.
        /// </summary>
        public static IntPtr MainFormHandle => s_mainFormHandle;

        /// <summary>
        /// Updated only when IsMinimized is read, i.e. on client size changes.
        /// </summary>
        public static bool IsNotMinimized => s_isNotMinimized;

        #endregion

      #region -------- Window generated Code-------

        /// <summary>
        /// Disposes designer components when called from Dispose, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusStripBottom = new System.Windows.Forms.StatusStrip();
            this.m_splitContainerTotal = new ShareMonitor.UI.WSMSplitContainer();
            this.m_centralAccessPanel = new ShareMonitor.UI.CentralAccessPanel();
            this.m_splitContainerDownTwo = new ShareMonitor.UI.WSMSplitContainer();
            this.m_requestPanel = new ShareMonitor.UI.RequestPanel();
            this.m_notificationPanel = new ShareMonitor.UI.NotificationPanel();
            this.m_toolBar = new ShareMonitor.UI.SharingToolBar();
            this.m_splitContainerTotal.Panel1.SuspendLayout();
            this.m_splitContainerTotal.Panel2.SuspendLayout();
            this.m_splitContainerTotal.SuspendLayout();
            this.m_splitContainerDownTwo.Panel1.SuspendLayout();
            this.m_splitContainerDownTwo.Panel2.SuspendLayout();
            this.m_splitContainerDownTwo.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStripBottom
            // 
            resources.ApplyResources(this.statusStripBottom, "statusStripBottom");
            this.statusStripBottom.Name = "statusStripBottom";
            // 
            // m_splitContainerTotal
            // 
            resources.ApplyResources(this.m_splitContainerTotal, "m_splitContainerTotal");
            this.m_splitContainerTotal.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_splitContainerTotal.IsParentFormResizing = false;
            this.m_splitContainerTotal.Name = "m_splitContainerTotal";
            // 
            // m_splitContainerTotal.Panel1
            // 
            this.m_splitContainerTotal.Panel1.Controls.Add(this.m_centralAccessPanel);
            // 
            // m_splitContainerTotal.Panel2
            // 
            this.m_splitContainerTotal.Panel2.Controls.Add(this.m_splitContainerDownTwo);
            // 
            // m_centralAccessPanel
            // 
            this.m_centralAccessPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_centralAccessPanel, "m_centralAccessPanel");
            this.m_centralAccessPanel.MinimumSize = new System.Drawing.Size(0, 20);
            this.m_centralAccessPanel.Name = "m_centralAccessPanel";
            this.m_centralAccessPanel.ReDrawCentralAccess += new ShareMonitor.UI.CentralAccessPanel.ReDrawCentralAccessHandler(this.CentralAccessPanel_ReDrawCentralAccess);
            // 
            // m_splitContainerDownTwo
            // 
            resources.ApplyResources(this.m_splitContainerDownTwo, "m_splitContainerDownTwo");
            this.m_splitContainerDownTwo.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_splitContainerDownTwo.IsParentFormResizing = false;
            this.m_splitContainerDownTwo.Name = "m_splitContainerDownTwo";
            // 
            // m_splitContainerDownTwo.Panel1
            // 
            this.m_splitContainerDownTwo.Panel1.Controls.Add(this.m_requestPanel);
            // 
            // m_splitContainerDownTwo.Panel2
            // 
            this.m_splitContainerDownTwo.Panel2.Controls.Add(this.m_notificationPanel);
            // 
            // m_requestPanel
            // 
            this.m_requestPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_requestPanel, "m_requestPanel");
            this.m_requestPanel.MinimumSize = new System.Drawing.Size(0, 20);
            this.m_requestPanel.Name = "m_requestPanel";
            this.m_requestPanel.ShowRequestHistory += new ShareMonitor.UI.RequestPanel.ShowRequestHistoryHandler(this.RequestPanel_ShowRequestHistory);
            // 
            // m_notificationPanel
            // 
            this.m_notificationPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.m_notificationPanel, "m_notificationPanel");
            this.m_notificationPanel.MinimumSize = new System.Drawing.Size(0, 20);
            this.m_notificationPanel.Name = "m_notificationPanel";
            // 
            // m_toolBar
            // 
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Icon = global::ShareMonitor.Properties.Resources.WM;
            this.Controls.Add(this.m_splitContainerTotal);
            this.Controls.Add(this.statusStripBottom);
            this.Controls.Add(this.m_toolBar);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.ResizeBegin += new System.EventHandler(this.MainForm_ResizeBegin);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.MainForm_ResizeEnd);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.m_splitContainerTotal.Panel1.ResumeLayout(false);
            this.m_splitContainerTotal.Panel2.ResumeLayout(false);
            this.m_splitContainerTotal.ResumeLayout(false);
            this.m_splitContainerDownTwo.Panel1.ResumeLayout(false);
            this.m_splitContainerDownTwo.Panel2.ResumeLayout(false);
            this.m_splitContainerDownTwo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

      #endregion

      #region -------- Instance Variable ----------

        /// <summary>
        /// Win32 non-client paint message, handled in DefWndProc.
        /// </summary>
        private const int WM_NCPAINT = 0x0085;
        /// <summary>
        /// SetWindowPos flags that keep the Z order and leave activation unchanged.
        /// </summary>
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Static, so it is shared by all MainForm instances and readable through IsActive.
        /// </summary>
        private static bool s_isActive = true;
        // Is theApplication minimized.
        private static bool s_isNotMinimized = true;
        private static IntPtr s_mainFormHandle = IntPtr.Zero;

        /// <summary>
        /// Shared data source; refreshed by the timer, updated by WM_COPYDATA and closed with the
        /// form.
        /// </summary>
        private Monitor m_monitor;
        /// <summary>
        /// Static storage for baseline and last panel heights and the minimized flag, written in
        /// the constructor and TimerTick.
        /// </summary>
        private static PanelSizeStorage s_sizeStorage;
        /// <summary>
        /// Counts timer ticks; only used to skip the first tick.
        /// </summary>
        private int m_tickCount;
        private int m_previousMainHeight;
        private Timer m_formTimer;
        /// <summary>
        /// Timer calls since the last time-span refresh of the central panel.
        /// </summary>
        private int m_numberLastSTCTimeSpan = 0;
        /// <summary>
        /// Frame height cached in MainForm_Load; zero before Load runs.
        /// </summary>
        private int m_cachedMinFrameHeight = 0;
        /// <summary>
        /// FixedPanel values saved at splitter drag start or resize begin and restored at the
        /// matching end.
        /// </summary>
        private FixedPanel m_splitContainer1FixedPanelBuffer;
        private FixedPanel m_splitContainer2FixedPanelBuffer;
        int m_cachedCollapsibleCtrl1Height;
        int m_cachedCollapsibleCtrl2Height;
        int m_cachedSplitContainer1Panel2MinSize;
        int m_cachedHeightForSplitContainer1SplitMove;
        /// <summary>
        /// True only between the outer splitter's begin and end handlers; read by OnSizeChanged.
        /// </summary>
        bool m_splitContainer1SplitterMoving = false;
        /// <summary>
        /// Resize phase shared by ResizeBegin, ResizeEnd, OnSizeChanged and
        /// UpdateLayoutIfResizeQuickly.
        /// </summary>
        FormResizeStatus m_formResizeStatus = FormResizeStatus.None;
        int m_cachedHeightForOnResize;
        /// <summary>
        /// Last minimized state seen by OnClientSizeChanged.
        /// </summary>
        bool m_cachedIsMinimized;
        /// <summary>
        /// Set at the end of the constructor; guards UpdateFixedPanel.
        /// </summary>
        bool m_finishedInit = false;
        /// <summary>
        /// Backing values of the overridden MinimumSize, after clamping to the screen.
        /// </summary>
        int m_bufferMinWidth = 0;
        int m_bufferMinHeight = 0;

        private System.ComponentModel.IContainer components = null;
        private SharingToolBar m_toolBar;
        private System.Windows.Forms.StatusStrip statusStripBottom;
        private WSMSplitContainer m_splitContainerTotal;
        private CentralAccessPanel m_centralAccessPanel;
        private WSMSplitContainer m_splitContainerDownTwo;
        private RequestPanel m_requestPanel;
        private NotificationPanel m_notificationPanel;
        /// <summary>
        /// Phases of a user resize: None when idle, Beginning after ResizeBegin, Ending while
        /// ResizeEnd lays out.
        /// </summary>
        public enum FormResizeStatus
        {
            None = 0,
            Beginning,
            Ending
        }

        /// <summary>
        /// Panel heights without headers: standard values are the constructor's initial heights,
        /// last values hold recorded heights, and isMin the minimized state seen on the last
        /// refreshing tick.
        /// </summary>
        private struct PanelSizeStorage
        {
            public int standardCFA;
            public int standardETR;
            public int standardNotification;
            public int lastMainHeight;
            public int lastMainWidth;
            public int lastCFA;
            public int lastETR;
            public int lastNotification;
            public bool isMin;
        }
        #endregion
    }
}
