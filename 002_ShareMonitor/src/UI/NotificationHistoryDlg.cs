/*
 * A dialog that shows the alerts in the shared static m_alerts list, newest first, in an
 * owner-drawn list box with a header and a detail pane beside it. A 500 ms timer compares the
 * list's count with the last count it saw. When the count changes, the dialog re-sorts the list by
 * time and calls ReDraw, which clears the list box, the detail text and both dictionaries before
 * AddItems re-adds every alert. Selecting an entry looks up its alert in gListBoxItemDictionary to
 * fill the header and detail pane. Export writes each entry's summary and detail to a file the
 * user picks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using ShareMonitor.Data;
using ShareMonitor.Files;
using ShareMonitor.Properties;

namespace ShareMonitor.UI
{
	/// <summary>
	/// Dialog to display Notifications from the monitoring job
	/// </summary>
#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	public class NotificationHistoryDlg : Form
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
	{
		/// <summary>
		/// Holds only the first alert seen for each type; each list entry keeps its own alert in
		/// gListBoxItemDictionary.
		/// </summary>
		private Dictionary<AlertType, Alert> notificationDictionary = new Dictionary<AlertType, Alert>();
		private Dictionary<GListBox.GListBoxItem, Alert> gListBoxItemDictionary = new Dictionary<GListBox.GListBoxItem, Alert>();
		/// <summary>
		/// Public and static, so every instance of the dialog shows the same alerts, and code
		/// outside the dialog adds to it; the dialog only sees additions through the timer.
		/// </summary>
		public static List<Alert> m_alerts = new List<Alert>();
		private Timer m_formTimer;
		/// <summary>
		/// The count last seen by TimerTick. The constructor never sets it, so if alerts already
		/// exist, the first tick redraws once more.
		/// </summary>
		private int m_alertsCount;
		private int m_totalNumber;
		private int m_newNumber;
		private int m_noMonitorNumber;
		private int m_noFileNumber;
		private int m_STCWaingNumber;
		private List<DateTime> m_listTime = new List<DateTime>();
		private System.ComponentModel.IContainer components;
		private DateTimeColumn dateTimeColumn1;
		private DateTimeColumn dateTimeColumn2;
		private Button buttonClose;
		private Button buttonExport;
		private Panel panelContainer;
		private Label m_labelDetailHeader;
		private SplitContainer splitContainer;
		private GListBox m_listBox;
		private SplitContainer splitContainer1;
		private Panel m_panelDetailHeader;
		private RichTextBox m_richTextBox;

		/// <summary>
		/// Class Constructor
		/// </summary>
		public NotificationHistoryDlg()
		{
			InitializeComponent();
			ImageList imageList = new ImageList();
			// Image index 0 is the alert icon and index 1 is the notify icon; AddItem chooses
			// between them with IsNotice.
			imageList.ImageSize = Properties.Resources.Alert_24x24.Size;
			imageList.Images.Add(Properties.Resources.Alert_24x24);
			imageList.Images.Add(Properties.Resources.Notify_24x24);
			m_listBox.ImageList = imageList;
			this.TopMost = ShareOptions.General.IsOnTop;
			this.splitContainer.IsSplitterFixed = false;
			this.splitContainer1.IsSplitterFixed = true;
			StartTimer();
			SortAlertList();
			ReDraw();
		}
		private void TimerTick(Object sender, EventArgs e)
		{
			// Only a change in count triggers a redraw. For example, going from 3 alerts to 4
			// redraws the dialog, but replacing an alert in place without changing the count does
			// not.
			if (m_alertsCount != m_alerts.Count)
			{
				m_alertsCount = m_alerts.Count;
				SortAlertList();
				ReDraw();
			}
		}
		private void StartTimer()
		{
			m_formTimer = new Timer();
			m_formTimer.Enabled = true;
			m_formTimer.Interval = 500;
			m_formTimer.Start();
			m_formTimer.Tick += new EventHandler(TimerTick);
		}
		/// <summary>
		/// 添加新的Notification到History list上
		/// </summary>
		/// <param name="notification"></param>
		/// <param name="isHighlighted"></param>
		public void AddItem(Alert notification, bool isHighlighted)
		{
			AlertType type = notification.Type;
			switch (type)
			{
				case AlertType.NoMonitor:
					m_noMonitorNumber++;
					break;
				case AlertType.NoFile:
					m_noFileNumber++;
					break;
				case AlertType.STCWaiting:
					m_STCWaingNumber++;
					break;
				default:
					break;
			}

			string descriptions = Utility.GetTimeString(notification.Time);
			// The third argument is the image index: 1 for notices and 0 for everything else.
			GListBox.GListBoxItem item = new GListBox.GListBoxItem(notification.ShortString, descriptions, notification.IsNotice == true ? 1 : 0);
			item.IsBold = false;
			m_listBox.Items.Add(item);
			// A highlighted alert fills the header and detail pane directly, without selecting its
			// list entry.
			if (isHighlighted)
			{
				this.m_richTextBox.Text = notification.DetailString;
				this.m_labelDetailHeader.Text = notification.ShortString;
			}
			// This keeps only the first alert seen for each type; later alerts of the same type
			// are not stored here.
			if (!notificationDictionary.ContainsKey(type))
				notificationDictionary.Add(type, notification);
			// Each call creates a new list item, and that item becomes the key linking the entry
			// back to its alert.
			this.gListBoxItemDictionary.Add(item, notification);

			m_totalNumber++;
			m_newNumber++;
		}

		/// <summary>
		/// 选中的Notification被响应时
		/// </summary>
		public void RemoveItem(AlertType type)
		{
			if (notificationDictionary.ContainsKey(type))
			{

			}
		}
		private void ListBox_SelectedValueChanged(object sender, EventArgs e)
		{
			GListBox.GListBoxItem item = (GListBox.GListBoxItem)this.m_listBox.SelectedItem;
			// This scans the whole dictionary for the selected item. If nothing matches, for
			// example when no entry is selected, the header and detail pane keep their previous
			// text.
			Dictionary<GListBox.GListBoxItem, Alert>.Enumerator em = this.gListBoxItemDictionary.GetEnumerator();
			while (em.MoveNext())
			{
				if (em.Current.Key == item)
				{
					this.m_richTextBox.Text = em.Current.Value.DetailString;
					this.m_labelDetailHeader.Text = em.Current.Value.ShortString;
					break;
				}
			}
			this.m_listBox.Refresh();
		}
		/// <summary>
		/// 显示Notification到History list上
		/// </summary>
		private void ReDraw()
		{
			// Everything is cleared before AddItems runs so that the dictionaries hold exactly the
			// entries that are currently in the list box.
			this.m_listBox.Items.Clear();
			this.m_richTextBox.Clear();
			this.notificationDictionary.Clear();
			this.gListBoxItemDictionary.Clear();
			this.AddItems();
		}
		private void AddItems()
		{
			// With no alerts, the dialog stays blank after the clearing in ReDraw.
			if (m_alerts.Count == 0)
				return;
			// After SortAlertList, index 0 is the newest alert, so that is the one shown in the
			// detail pane.
			AddItem(m_alerts[0], true);
			if (1 != m_alerts.Count)
			{
				for (int i = 1; i < m_alerts.Count; i++)
				{
					AddItem(m_alerts[i], false);
				}
			}
		}
		/// <summary>
		/// Sort Alert list
		/// </summary>
		private void SortAlertList()
		{
			// A bubble sort into descending time order that swaps a pair when the left alert is
			// earlier. For example, times 9:00, 10:00, 8:00 become 10:00, 9:00, 8:00 after the
			// first pass. Equal times are never swapped.
			for (int j = 0; j < m_alerts.Count; j++)
			{
				for (int i = 0; i < m_alerts.Count - j - 1; i++)
				{
					if (m_alerts[i].Time.CompareTo(m_alerts[i + 1].Time) < 0)
					{
						Alert alert = m_alerts[i];
						m_alerts[i] = m_alerts[i + 1];
						m_alerts[i + 1] = alert;
					}
				}
			}
		}

		private void comboBoxDay_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.ReDraw();
			this.m_listBox.Refresh();
			this.m_richTextBox.Refresh();
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void buttonExport_Click(object sender, EventArgs e)
		{
			string filename = string.Empty;

			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Title = Resources.StrExport;
				dlg.Filter = Resources.ExportFileFilter;
				// FilterIndex counts from 1, so this preselects the second entry in the filter.
				dlg.FilterIndex = 2;
				dlg.RestoreDirectory = true;
				dlg.InitialDirectory = ShareOptions.InstallPath;
				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				filename = dlg.FileName;
			}
			if (!filename.Equals(string.Empty))
			{
				IOFile iOFile = new IOFile(filename);
				System.Collections.ArrayList recordArray = new System.Collections.ArrayList();
				for (int i = 0; i < m_listBox.Items.Count; i++)
				{
					GListBox.GListBoxItem itm = (GListBox.GListBoxItem)m_listBox.Items[i];
					string detail = string.Empty;
					Dictionary<GListBox.GListBoxItem, Alert>.Enumerator em = this.gListBoxItemDictionary.GetEnumerator();
					while (em.MoveNext())
					{
						if (em.Current.Key == itm)
						{
							detail = em.Current.Value.DetailString;
							break;
						}
					}
					// 将首行字段提取存放到0号记录，1号存放详细内容
					string notice = itm.Text + "\t" + itm.Time.ToString();
					// Records alternate, so record 2k is the summary for entry k and record 2k+1
					// is its detail, which is empty if no alert matched.
					recordArray.Add(notice);
					recordArray.Add(detail);
				}
				iOFile.WriteFile(recordArray, false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The timer is disposed separately because it was never added to components.
			if (disposing && m_formTimer != null)
			{
				m_formTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list box sits in the left pane of splitContainer, and the right pane is split again
		/// into the coloured header panel above the read-only detail box.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationHistoryDlg));
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			this.buttonClose = new Button();
			this.buttonExport = new Button();
			this.panelContainer = new Panel();
			this.splitContainer = new SplitContainer();
			this.splitContainer1 = new SplitContainer();
			this.m_panelDetailHeader = new Panel();
			this.m_labelDetailHeader = new Label();
			this.m_richTextBox = new RichTextBox();
			this.m_listBox = new GListBox();
			this.dateTimeColumn1 = new DateTimeColumn();
			this.dateTimeColumn2 = new DateTimeColumn();
			this.panelContainer.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.m_panelDetailHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
			// 
			// buttonExport
			// 
			resources.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.TabStop = false;
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new EventHandler(this.buttonExport_Click);
			// 
			// panelContainer
			// 
			resources.ApplyResources(this.panelContainer, "panelContainer");
			this.panelContainer.Controls.Add(this.splitContainer);
			this.panelContainer.Controls.Add(this.buttonExport);
			this.panelContainer.Controls.Add(this.buttonClose);
			this.panelContainer.Name = "panelContainer";
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.m_listBox);
			this.splitContainer.Panel2.Controls.Add(this.splitContainer1);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.m_panelDetailHeader);
			this.splitContainer1.Panel2.Controls.Add(this.m_richTextBox);
			// 
			// m_panelDetailHeader
			// 
			this.m_panelDetailHeader.BackColor = System.Drawing.Color.FromArgb(171, 198, 249);
			this.m_panelDetailHeader.Controls.Add(this.m_labelDetailHeader);
			resources.ApplyResources(this.m_panelDetailHeader, "m_panelDetailHeader");
			this.m_panelDetailHeader.Name = "m_panelDetailHeader";
			// 
			// m_labelDetailHeader
			// 
			resources.ApplyResources(this.m_labelDetailHeader, "m_labelDetailHeader");
			this.m_labelDetailHeader.AutoEllipsis = true;
			this.m_labelDetailHeader.BackColor = System.Drawing.Color.FromArgb(171, 198, 249);
			this.m_labelDetailHeader.Name = "m_labelDetailHeader";
			// 
			// m_richTextBox
			// 
			this.m_richTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
			resources.ApplyResources(this.m_richTextBox, "m_richTextBox");
			this.m_richTextBox.Name = "m_richTextBox";
			this.m_richTextBox.ReadOnly = true;
			this.m_richTextBox.TabStop = false;
			// 
			// m_listBox
			// 
			resources.ApplyResources(this.m_listBox, "m_listBox");
			this.m_listBox.DrawMode = DrawMode.OwnerDrawFixed;
			this.m_listBox.FormattingEnabled = true;
			this.m_listBox.ImageList = null;
			this.m_listBox.Name = "m_listBox";
			this.m_listBox.TabStop = false;
			this.m_listBox.SelectedValueChanged += new EventHandler(this.ListBox_SelectedValueChanged);
			// 
			// dateTimeColumn1
			// 
			this.dateTimeColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dateTimeColumn1.DataPropertyName = "StartTime";
			dataGridViewCellStyle1.Padding = new Padding(3, 0, 0, 0);
			this.dateTimeColumn1.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dateTimeColumn1, "dateTimeColumn1");
			this.dateTimeColumn1.Name = "dateTimeColumn1";
			this.dateTimeColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
			// 
			// dateTimeColumn2
			// 
			this.dateTimeColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dateTimeColumn2.DataPropertyName = "FinishTime";
			dataGridViewCellStyle2.Padding = new Padding(3, 0, 0, 0);
			this.dateTimeColumn2.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.dateTimeColumn2, "dateTimeColumn2");
			this.dateTimeColumn2.Name = "dateTimeColumn2";
			this.dateTimeColumn2.SortMode = DataGridViewColumnSortMode.Automatic;
			// 
			// NotificationHistoryDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.CancelButton = this.buttonClose;
			this.Controls.Add(this.panelContainer);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotificationHistoryDlg";
			this.ShowIcon = false;
			this.panelContainer.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.m_panelDetailHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
