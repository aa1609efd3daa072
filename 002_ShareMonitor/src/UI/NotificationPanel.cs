/*
 * Shows alerts as a collapsible list, with at most one row per alert type, and a detail pane for
 * the chosen row. AddItem and RemoveItem keep three stores in step: the list box rows and two
 * dictionaries keyed by AlertType, one holding the Alert and one its row. The shared
 * m_isNetworkConnect flag is set by the two disconnect alert types. It greys five file-related
 * rows and switches the header status between an active count and a disconnected message.
 * Selecting a row, or the top row when nothing is selected, fills the rich text box and its header
 * label from the matching Alert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Properties;

namespace ShareMonitor.UI
{
    /// <summary>
    /// Panel with a header (title, status label, history and collapse icons) over a split
    /// container. The container holds the notification list on one side and the detail text for a
    /// notification on the other.
    /// </summary>
    public class NotificationPanel : CollapsibleControl
    {
        /// <summary>
        /// Counts list rows rather than dictionary entries. The two match because rows are only
        /// inserted and removed together with their dictionary entries.
        /// </summary>
        public int NotificationCount
        {
            get { return m_listBox.Items.Count; }
        }

        // Record the connect status
        private bool m_isNetworkConnect = true;

        // Preserve notification and it's type
        private Dictionary<AlertType, Alert> notificationDictionary = new Dictionary<AlertType, Alert>();

        // Preserve GListBoxitem and it's type
        private Dictionary<AlertType, GListBox.GListBoxItem> gListBoxItemDictionary = new Dictionary<AlertType, GListBox.GListBoxItem>();

        /// <summary>
        /// Stays null until the history icon is first clicked, and is replaced with a new dialog
        /// once the old one has been disposed.
        /// </summary>
        public NotificationHistoryDlg m_notiHistoryDlg;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationPanel));
            this.m_splitterHeader = new System.Windows.Forms.Splitter();
            this.m_panelHeader = new System.Windows.Forms.Panel();
            this.m_pictureBoxHistory = new System.Windows.Forms.PictureBox();
            this.m_pictureBoxCollapse = new System.Windows.Forms.PictureBox();
            this.m_labelNotificationStatus = new System.Windows.Forms.Label();
            this.m_labelNotification = new System.Windows.Forms.Label();
            this.m_splitterSpace = new System.Windows.Forms.Splitter();
            this.m_panelSpace = new System.Windows.Forms.Panel();
            this.m_splitContainerNotification = new System.Windows.Forms.SplitContainer();
            this.m_richTextBox = new System.Windows.Forms.RichTextBox();
            this.m_panelRichBoxHeader = new System.Windows.Forms.Panel();
            this.m_labelRichBoxHeader = new System.Windows.Forms.Label();
            this.m_splitterRichBoxHeader = new System.Windows.Forms.Splitter();
            this.m_toolTipHistory = new System.Windows.Forms.ToolTip(this.components);
            this.m_toolTipForGListBoxItem = new System.Windows.Forms.ToolTip(this.components);
            this.m_listBox = new ShareMonitor.UI.GListBox();
            this.m_panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCollapse)).BeginInit();
            this.m_splitContainerNotification.Panel1.SuspendLayout();
            this.m_splitContainerNotification.Panel2.SuspendLayout();
            this.m_splitContainerNotification.SuspendLayout();
            this.m_panelRichBoxHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitterHeader
            // 
            resources.ApplyResources(this.m_splitterHeader, "m_splitterHeader");
            this.m_splitterHeader.Name = "m_splitterHeader";
            this.m_splitterHeader.TabStop = false;
            // 
            // m_panelHeader
            // 
            resources.ApplyResources(this.m_panelHeader, "m_panelHeader");
            this.m_panelHeader.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_panelHeader.Controls.Add(this.m_pictureBoxHistory);
            this.m_panelHeader.Controls.Add(this.m_pictureBoxCollapse);
            this.m_panelHeader.Controls.Add(this.m_labelNotificationStatus);
            this.m_panelHeader.Controls.Add(this.m_labelNotification);
            this.m_panelHeader.Name = "m_panelHeader";
            // 
            // m_pictureBoxHistory
            // 
            resources.ApplyResources(this.m_pictureBoxHistory, "m_pictureBoxHistory");
            this.m_pictureBoxHistory.Image = global::ShareMonitor.Properties.Resources.ShowHistory_16x16;
            this.m_pictureBoxHistory.Name = "m_pictureBoxHistory";
            this.m_pictureBoxHistory.TabStop = false;
            this.m_pictureBoxHistory.Click += new System.EventHandler(this.PictureBoxHistory_Click);
            this.m_pictureBoxHistory.MouseHover += new System.EventHandler(this.PictureBoxHistory_MouseHover);
            // 
            // m_pictureBoxCollapse
            // 
            this.m_pictureBoxCollapse.Image = global::ShareMonitor.Properties.Resources.Collapse_16x16;
            resources.ApplyResources(this.m_pictureBoxCollapse, "m_pictureBoxCollapse");
            this.m_pictureBoxCollapse.Name = "m_pictureBoxCollapse";
            this.m_pictureBoxCollapse.TabStop = false;
            this.m_pictureBoxCollapse.Click += new System.EventHandler(this.PictureBoxCollapse_Click);
            // 
            // m_labelNotificationStatus
            // 
            resources.ApplyResources(this.m_labelNotificationStatus, "m_labelNotificationStatus");
            this.m_labelNotificationStatus.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_labelNotificationStatus.Name = "m_labelNotificationStatus";
            // 
            // m_labelNotification
            // 
            resources.ApplyResources(this.m_labelNotification, "m_labelNotification");
            this.m_labelNotification.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_labelNotification.Name = "m_labelNotification";
            // 
            // m_splitterSpace
            // 
            resources.ApplyResources(this.m_splitterSpace, "m_splitterSpace");
            this.m_splitterSpace.Name = "m_splitterSpace";
            this.m_splitterSpace.TabStop = false;
            // 
            // m_panelSpace
            // 
            resources.ApplyResources(this.m_panelSpace, "m_panelSpace");
            this.m_panelSpace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelSpace.Name = "m_panelSpace";
            // 
            // m_splitContainerNotification
            // 
            resources.ApplyResources(this.m_splitContainerNotification, "m_splitContainerNotification");
            this.m_splitContainerNotification.Name = "m_splitContainerNotification";
            // 
            // m_splitContainerNotification.Panel1
            // 
            this.m_splitContainerNotification.Panel1.Controls.Add(this.m_listBox);
            // 
            // m_splitContainerNotification.Panel2
            // 
            this.m_splitContainerNotification.Panel2.Controls.Add(this.m_richTextBox);
            this.m_splitContainerNotification.Panel2.Controls.Add(this.m_panelRichBoxHeader);
            this.m_splitContainerNotification.Panel2.Controls.Add(this.m_splitterRichBoxHeader);
            // 
            // m_richTextBox
            // 
            this.m_richTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.m_richTextBox, "m_richTextBox");
            this.m_richTextBox.Name = "m_richTextBox";
            this.m_richTextBox.ReadOnly = true;
            // 
            // m_panelRichBoxHeader
            // 
            resources.ApplyResources(this.m_panelRichBoxHeader, "m_panelRichBoxHeader");
            this.m_panelRichBoxHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(198)))), ((int)(((byte)(249)))));
            this.m_panelRichBoxHeader.Controls.Add(this.m_labelRichBoxHeader);
            this.m_panelRichBoxHeader.Name = "m_panelRichBoxHeader";
            // 
            // m_labelRichBoxHeader
            // 
            resources.ApplyResources(this.m_labelRichBoxHeader, "m_labelRichBoxHeader");
            this.m_labelRichBoxHeader.AutoEllipsis = true;
            this.m_labelRichBoxHeader.Name = "m_labelRichBoxHeader";
            // 
            // m_splitterRichBoxHeader
            // 
            resources.ApplyResources(this.m_splitterRichBoxHeader, "m_splitterRichBoxHeader");
            this.m_splitterRichBoxHeader.Name = "m_splitterRichBoxHeader";
            this.m_splitterRichBoxHeader.TabStop = false;
            // 
            // m_listBox
            // 
            resources.ApplyResources(this.m_listBox, "m_listBox");
            this.m_listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_listBox.FormattingEnabled = true;
            this.m_listBox.ImageList = null;
            this.m_listBox.MinimumSize = new System.Drawing.Size(85, 4);
            this.m_listBox.Name = "m_listBox";
            this.m_listBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListBox_MouseMove);
            this.m_listBox.SelectedValueChanged += new System.EventHandler(this.ListBox_SelectedValueChanged);
            // 
            // NotificationPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.m_splitContainerNotification);
            this.Controls.Add(this.m_panelSpace);
            this.Controls.Add(this.m_splitterSpace);
            this.Controls.Add(this.m_panelHeader);
            this.Controls.Add(this.m_splitterHeader);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(0, 20);
            this.Name = "NotificationPanel";
            this.m_panelHeader.ResumeLayout(false);
            this.m_panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCollapse)).EndInit();
            this.m_splitContainerNotification.Panel1.ResumeLayout(false);
            this.m_splitContainerNotification.Panel2.ResumeLayout(false);
            this.m_splitContainerNotification.ResumeLayout(false);
            this.m_panelRichBoxHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private members

        private Splitter m_splitterHeader;
        private Panel m_panelHeader;
        private Label m_labelNotification;
        private PictureBox m_pictureBoxCollapse;
        private System.ComponentModel.IContainer m_components;
        private Label m_labelNotificationStatus;
        private Splitter m_splitterSpace;
        private Panel m_panelSpace;
        private SplitContainer m_splitContainerNotification;
        private GListBox m_listBox;
        private RichTextBox m_richTextBox;
        private Panel m_panelRichBoxHeader;
        private Label m_labelRichBoxHeader;
        private Splitter m_splitterRichBoxHeader;
        private PictureBox m_pictureBoxHistory;
        private ToolTip m_toolTipHistory;
        #endregion

        #region Private Component member

        /// <summary>
        /// Created in InitializeComponent as the owner of both tooltips; disposing it in Dispose
        /// releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip m_toolTipForGListBoxItem;
        #endregion

        #region Constructor

        public NotificationPanel()
        {
            // Must run first, because m_listBox and the labels used below are only created inside
            // InitializeComponent.
            InitializeComponent();

            //Store notification icons in ImageList
            ImageList imageList = new ImageList();
            // Index 0 holds the alert icon and index 1 the notify icon; AddItem picks between them
            // with IsNotice ? 1 : 0. Every row uses the alert icon's size.
            imageList.ImageSize = Resources.Alert_24x24.Size;
            imageList.Images.Add(Resources.Alert_24x24);
            imageList.Images.Add(Resources.Notify_24x24);
            m_listBox.ImageList = imageList;

            // With no notifications and a connected network, the status starts as a count of 0.
            SetHeaderPanel();

            // Whether the ToolTip is active
            m_toolTipForGListBoxItem.Active = false;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Add a notification item.
        /// </summary>
        /// <param name="notification">Alert item, notification recorded.</param>
        public void AddItem(Alert notification)
        {
            // The first notification makes the panel expandable; RemoveItem clears this again when
            // the last one goes.
            if (notificationDictionary.Count == 0)
            {
                IsExpandable = true;//initial the notificationpanel
            }
            AlertType type = notification.Type;
            if (AlertType.DisNetworkHasPage == type || AlertType.DisNetworkNoPage == type)
            {
                // Disconnect alerts grey the rows of the five file-related types that are already
                // shown. RemoveItem undoes this for the same five types.
                m_isNetworkConnect = false;//Record network connection has broken

                // Gray these Notification items when network is disconnected 
                if (gListBoxItemDictionary.ContainsKey(AlertType.NoMonitor))
                {
                    gListBoxItemDictionary[AlertType.NoMonitor].IsGray = true;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.STCWaiting))
                {
                    gListBoxItemDictionary[AlertType.STCWaiting].IsGray = true;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.NoFile))
                {
                    gListBoxItemDictionary[AlertType.NoFile].IsGray = true;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.SameUser))
                {
                    gListBoxItemDictionary[AlertType.SameUser].IsGray = true;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.InvalidSlogHeader))
                {
                    gListBoxItemDictionary[AlertType.InvalidSlogHeader].IsGray = true;
                }
            }
            // A second alert of a type already listed adds no row and keeps the earlier Alert and
            // its time. The greying above and the header refresh below still run.
            if (!gListBoxItemDictionary.ContainsKey(type))
            {
                string time = Utility.GetTimeString(DateTime.Now);// get time string
                // The alert's Time is overwritten with the moment it is shown, matching the time
                // text on its row.
                notification.Time = DateTime.Now;
                GListBox.GListBoxItem gListBoxItem =
                    new GListBox.GListBoxItem(notification.ShortString, time, notification.IsNotice ? 1 : 0);
                // A file alert that comes while the network is down is greyed like those before it.
                if (!m_isNetworkConnect && (AlertType.NoMonitor == type || AlertType.STCWaiting == type || AlertType.NoFile == type
                    || AlertType.SameUser == type || AlertType.InvalidSlogHeader == type))
                {
                    // Greys a file-related row that arrives while m_isNetworkConnect is false, so
                    // it looks like the rows greyed before it.
                    gListBoxItem.IsGray = true;
                }
                // Inserting at index 0 keeps the newest row on top. GListBox highlights row 0 when
                // nothing is selected, so that row is the one the detail pane describes.
                m_listBox.Items.Insert(0, gListBoxItem);

                // Update the rich textbox and header label infos when add notification
                if (m_listBox.SelectedItem == null)
                {
                    // The detail pane follows each new alert only while the user has no row
                    // selected; an explicit selection is left alone.
                    m_richTextBox.Text = notification.DetailString;
                    m_labelRichBoxHeader.Text = notification.ShortString;
                }

                notificationDictionary.Add(type, notification);
                gListBoxItemDictionary.Add(type, gListBoxItem);
            }
            SetHeaderPanel();// update state's string
        }

        /// <summary>
        /// Get the height of header.
        /// </summary>
        /// <returns>Height of header.</returns>
        public int GetHeaderHight()
        {
            return m_panelHeader.Height;
        }

        /// <summary>
        /// Get the minimum height of expanded control.
        /// </summary>
        /// <returns>Height of expanded control.</returns>
        public int GetMinimumHeight()
        {
            // Header plus room for two rows. For example, a 25-pixel header with 20-pixel rows
            // gives 65.
            return m_panelHeader.Height + m_listBox.ItemHeight * 2;
        }

        /// <summary>
        /// Load the image to picturebox.
        /// </summary>
        /// <param name="image">Image to be loaded.</param>
        public void LoadImage(Image image)
        {
            // Disposes the current image before showing the new one, so the panel takes ownership
            // of every image passed in.
            m_pictureBoxCollapse.Image.Dispose();
            m_pictureBoxCollapse.Image = image;
        }

        /// <summary>
        /// Remove notification item by its type.
        /// </summary>
        /// <param name="type">Alert item, notification to be removed.</param>
        public void RemoveItem(AlertType type)
        {
            // Types that were never added, or were already removed, are ignored, which makes
            // repeated removals harmless.
            if (!notificationDictionary.ContainsKey(type))
            {
                return;
            }

            if (AlertType.DisNetworkHasPage == type || AlertType.DisNetworkNoPage == type)
            {
                // Clearing a disconnect alert restores the connected status and un-greys the five
                // file-related rows.
                m_isNetworkConnect = true;//Record network connection has resume

                // If network is resume, use the default color to show these notification items
                if (gListBoxItemDictionary.ContainsKey(AlertType.NoMonitor))
                {
                    gListBoxItemDictionary[AlertType.NoMonitor].IsGray = false;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.STCWaiting))
                {
                    gListBoxItemDictionary[AlertType.STCWaiting].IsGray = false;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.NoFile))
                {
                    gListBoxItemDictionary[AlertType.NoFile].IsGray = false;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.SameUser))
                {
                    gListBoxItemDictionary[AlertType.SameUser].IsGray = false;
                }
                if (gListBoxItemDictionary.ContainsKey(AlertType.InvalidSlogHeader))
                {
                    gListBoxItemDictionary[AlertType.InvalidSlogHeader].IsGray = false;
                }
            }

            Alert notification = notificationDictionary[type];
            if (AlertType.NoMonitor == notification.Type)
            {
                // Closes the balloon message that belongs to these alert types before the entry is
                // discarded.
                BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.NoMonitor);
            }
            if (AlertType.NoFile == notification.Type)
            {
                BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.NoFile);
            }
            if (AlertType.SameUser == type)
            {
                BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.SameUser);
            }

            #region add notification removed message record to history
            // Each removal records a resolved entry, built from the alert's short text, through
            // BalloonMessagesDlg.AddWarningRecord.
            string summary = Resources.NotificationResolved;
            string detail = string.Format(Resources.ResolveDetail, notification.ShortString);
            BalloonMessageRecord record = new BalloonMessageRecord(
                BalloonMessageType.SolvedNotification,
                Resources.Checked_24x24, summary, detail, string.Empty, -1);
            BalloonMessagesDlg.AddWarningRecord(record);
            #endregion

            // The row is removed by reference through the row dictionary, so this must happen
            // before that dictionary entry is removed.
            m_listBox.Items.Remove(gListBoxItemDictionary[type]);
            notificationDictionary.Remove(type);
            gListBoxItemDictionary.Remove(type);

            // If no data, clear the info in rich textbox and label
            if (m_listBox.Items.Count == 0)
            {
                m_richTextBox.Text = string.Empty;
                m_labelRichBoxHeader.Text = string.Empty;
            }
            else if (m_listBox.SelectedItem == null && m_listBox.Items.Count != 0)
            {
                // The list holds only rows, so the alert type of the new top row is found by
                // comparing row references. Its Alert then refills the detail pane.
                foreach (KeyValuePair<AlertType, GListBox.GListBoxItem> pair in gListBoxItemDictionary)
                {
                    if (pair.Value == (GListBox.GListBoxItem)m_listBox.Items[0])
                    {
                        AlertType AlertType = pair.Key;
                        m_richTextBox.Text = notificationDictionary[AlertType].DetailString;
                        m_labelRichBoxHeader.Text = notificationDictionary[AlertType].ShortString;
                        break;
                    }
                }
            }

            // Refreshes the header after the removal so the count reflects it.
            SetHeaderPanel();

            // Not any notification item, the panel can not expand
            if (notificationDictionary.Count == 0)
            {
                // With nothing left the panel can no longer be expanded; PictureBoxCollapse_Click
                // then ignores clicks.
                IsExpandable = false;
            }
        }

        /// <summary>
        /// Set header color in panel.
        /// </summary>
        /// <param name="isActivate">True set header color to activate color.
        /// False otherwise.</param>
        public void SetHeaderColor(bool isActivate)
        {
            // Active caption colour when isActivate is true, inactive caption colour otherwise.
            if (isActivate)
            {
                m_panelHeader.BackColor = SystemColors.ActiveCaption;
            }
            else
            {
                m_panelHeader.BackColor = SystemColors.InactiveCaption;
            }
        }

        /// <summary>
        /// Set Notification History Dialog on top or not on top.
        /// </summary>
        /// <param name="isOnTop">True set on top.
        /// False otherwise.</param>
        public void SetHistoryOnTop(bool isOnTop)
        {
            // Only a dialog that is still open is changed; a missing or closed one is skipped.
            if (m_notiHistoryDlg != null && !m_notiHistoryDlg.IsDisposed)
            {
                m_notiHistoryDlg.TopMost = isOnTop;
            }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// ListBox SelectedValueChanged event handler.
        /// </summary>
        private void ListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // When SelectedItem is null no pair matches, because every stored row is a real
            // object, and the detail pane keeps its text.
            GListBox.GListBoxItem gListBoxItem = (GListBox.GListBoxItem)m_listBox.SelectedItem;
            foreach (KeyValuePair<AlertType, GListBox.GListBoxItem> pair in gListBoxItemDictionary)
            {
                if (pair.Value == gListBoxItem)
                {
                    AlertType AlertType = pair.Key;
                    m_richTextBox.Text = notificationDictionary[AlertType].DetailString;
                    m_labelRichBoxHeader.Text = notificationDictionary[AlertType].ShortString;
                    break;
                }
            }
            // A full redraw repaints the selection highlight. GListBox also clears a row's bold
            // flag the first time it draws that row selected.
            m_listBox.Refresh();
        }

        /// <summary>
        /// ListBox MouseMove event handler.
        /// </summary>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the pointer is not over a row, and the tooltip is
            // then turned off.
            int index = m_listBox.IndexFromPoint(e.X, e.Y);
            if (-1 != index)
            {
                GListBox.GListBoxItem gListBoxItem = (GListBox.GListBoxItem)m_listBox.Items[index];
                Font font = null;
                if (gListBoxItem.IsBold)
                {
                    // Measures with a fixed 9-point Arial, bold for unread rows, rather than the
                    // list box font.
                    font = new Font("Arial", 9, FontStyle.Bold);
                }
                else
                {
                    font = new Font("Arial", 9, FontStyle.Regular);
                }
                SizeF size;
                Graphics graphics = CreateGraphics();
                size = graphics.MeasureString(gListBoxItem.Text, font);
                float textWidth = size.Width;
                size = graphics.MeasureString(gListBoxItem.Time, font);
                float timeWidth = size.Width;
                // Width left for the text once the time and the icon column are taken out. For
                // example, a 200-pixel client area with 40 pixels of time and a 24-pixel icon
                // leaves 136, so a text measuring 150 turns on the tooltip.
                float controlWidth = m_listBox.ClientSize.Width - timeWidth - m_listBox.ImageList.ImageSize.Width;

                // Whether the string can display
                if (controlWidth < textWidth)
                {
                    // The tooltip text is set when the tooltip turns on or the pointer reaches
                    // another clipped row.
                    if (m_toolTipForGListBoxItem.Active == false || m_toolTipForGListBoxItem.GetToolTip(m_listBox) != gListBoxItem.Text)
                    {
                        // The check above avoids calling SetToolTip again on every mouse move over
                        // the same clipped row.
                        m_toolTipForGListBoxItem.Active = true;
                        m_toolTipForGListBoxItem.SetToolTip(m_listBox, gListBoxItem.Text);
                    }
                }
                else
                {
                    // Text that fits needs no tooltip, so leaving a clipped row for one that fits
                    // hides the tooltip.
                    m_toolTipForGListBoxItem.Active = false;
                }

                font.Dispose();
                graphics.Dispose();
            }
            else
            {        
                m_toolTipForGListBoxItem.Active = false;
            }            
        }

        /// <summary>
        /// PictureBoxCollapse Click event handler.
        /// </summary>
        private void PictureBoxCollapse_Click(object sender, EventArgs e)
        {
            // Clicks do nothing while the panel has no notifications.
            if (!IsExpandable)
            {
                return;
            }

            // The cast expects the Click to come from the mouse, and only a left click switches
            // between collapsed and expanded.
            MouseEventArgs me = (MouseEventArgs)e;
            if (me.Button == MouseButtons.Left)
            {
                SwitchState();
            }
        }

        /// <summary>
        /// PictureBoxHistory Click event handler.
        /// </summary>
        private void PictureBoxHistory_Click(object sender, EventArgs e)
        {
            // Only one history dialog is kept: a closed one is recreated, an open one is brought
            // forward.
            if (m_notiHistoryDlg == null || m_notiHistoryDlg.IsDisposed)
            {
                m_notiHistoryDlg = new NotificationHistoryDlg();
                m_notiHistoryDlg.Show();
            }
            else
            {
                m_notiHistoryDlg.Activate();
            }
        }

        /// <summary>
        /// PictureBoxHistory MouseHover event handler.
        /// </summary>
        private void PictureBoxHistory_MouseHover(object sender, EventArgs e)
        {
            // The tooltip text is set on each hover.
            m_toolTipHistory.SetToolTip(m_pictureBoxHistory, Properties.Resources.History);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Update the status string in the header panel.
        /// </summary>
        private void SetHeaderPanel()
        {
            // Places the status label right after the title label, so it follows the title's
            // current width.
            m_labelNotificationStatus.Location = new Point(
                m_labelNotification.Location.X + m_labelNotification.Width,
                m_labelNotification.Location.Y);

            string status = string.Empty;
            if (m_isNetworkConnect)
            {
                // While connected, the status holds the separator and the number of active
                // notifications. For three notifications, the count part reads 3.
                status = Resources.MidLineation + Resources.Blank + notificationDictionary.Count.ToString()
                    + Resources.Blank + Resources.Active;
            }
            else
            {
                // While disconnected, the count is left out and only the disconnect text follows
                // the separator.
                status = Resources.MidLineation + Resources.Blank + Resources.Disconnect;
            }
            m_labelNotificationStatus.Text = status;
        }

        #endregion

        #region Override members

        /// <summary>
        /// Gets the minimum height of notification control.
        /// </summary>
        [Browsable(false)]
        public override int MinimumExpandedHeight
        {
            get
            {
                return GetMinimumHeight();
            }
        }

        /// <summary>
        /// Gets the default height of notification control.
        /// </summary>
        public override int DefaultExpandedHeight
        {
            get
            {
                // The default height is 116 at 96 DPI and 118 at any other DPI setting.
                if(CommonSetting.DPINumber == 96)
                {                
                    return 116;
                }
                else
                {
                    return 118;
                }
            }
        }

        /// <summary>
        /// Method to be called when state (collapsed or expanded) changed.
        /// </summary>
        /// <param name="isCollapsed">True then current status is collapsed. 
        /// False otherwise.</param>
        protected override void OnStateSwitched(bool isCollapsed)
        {
            // When collapsed, the icon is Collapse if there is something to expand and greyed if
            // not; when expanded, it is Expand. Each choice goes through LoadImage, which disposes
            // the previous icon.
            if (IsCollapsed)
            {
                if (IsExpandable)
                {
                    LoadImage(Resources.Collapse_16x16);
                }
                else
                {
                    LoadImage(Resources.CollapseGrayed_16x16);
                }
            }
            else
            {
                LoadImage(Resources.Expand_16x16);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the container that owns the tooltips, then lets the base class dispose
                // the child controls.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
