/*
 * Shows the sharing requests that involve the current user as rows in a collapsible panel, with a
 * header giving the row count and icons for collapsing and for request history. A SharingLink
 * feeds it: AddRows lists the initial request set, UpdateData applies later changes, and
 * DeleteRows clears a link's requests. Each row is found again by the request ID kept in the last
 * column. When a request is closed out it leaves the grid and, if a history dialog is open, moves
 * there. m_pendingNumber is shared by the row methods as a running count of waiting requests.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using ShareMonitor.Data;
using ShareMonitor.Properties;
namespace ShareMonitor.UI;

public class RequestPanel : CollapsibleControl
{
	/// <summary>
	/// Raised by the history icon when no history dialog is open; ShowRequestHistoryDlg is the
	/// member that creates one.
	/// </summary>
	public delegate void ShowRequestHistoryHandler();

	/// <summary>
	/// Column positions, in the same order as the columns added in InitializeComponent; IndexId (5)
	/// is the column every row lookup reads.
	/// </summary>
	private const int IndexFrom = 0;

	private const int IndexTo = 1;

	private const int IndexStatus = 2;

	private const int IndexFile = 3;

	private const int IndexTimeRequest = 4;

	private const int IndexId = 5;

	/// <summary>
	/// Raised in AddRow for waiting requests and lowered in ReplaceRow and DeleteRow.
	/// </summary>
	private int m_pendingNumber;

	/// <summary>
	/// Null until ShowRequestHistoryDlg runs; each use also checks IsDisposed, because the dialog
	/// can be closed while this field still refers to it.
	/// </summary>
	private RequestHistoryDlg m_requestHistoryDlg;

	private IContainer m_components;

	private DataGridView m_dataGridView;

	private PictureBox m_pictureBoxCollapse;

	private Label m_labelHeader;

	private Label labelPending;

	private Panel m_panelHeader;

	private DateTimeColumn dateTimeColumn1;

	private PictureBox m_pictureBoxHistory;

	private ToolTip m_toolTipHistory;

	private IContainer components;

	private DataGridViewTextBoxColumn from;

	private DataGridViewTextBoxColumn to;

	private DataGridViewTextBoxColumn status;

	private DataGridViewTextBoxColumn fileRequested;

	private DateTimeColumn timeRequested;

	private DataGridViewTextBoxColumn requestId;

	public event ShowRequestHistoryHandler ShowRequestHistory;

	public int RequestCount => m_dataGridView.Rows.Count;

	public RequestPanel()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Toggles only on a left click, and only while the panel is expandable, which AddRow and the
	/// removal paths keep tied to whether the grid has rows.
	/// </summary>
	private void PictureBoxCollapse_Click(object sender, EventArgs e)
	{
		if (base.IsExpandable)
		{
			MouseEventArgs mouseEventArgs = (MouseEventArgs)e;
			if (mouseEventArgs.Button == MouseButtons.Left)
			{
				SwitchState();
			}
		}
	}

	public int GetHeaderHight()
	{
		return m_panelHeader.Height;
	}

	/// <summary>
	/// Header height plus column header height plus one template row (18), enough to show a single
	/// row when expanded.
	/// </summary>
	public int GetMinimumHeight()
	{
		return m_panelHeader.Height + m_dataGridView.ColumnHeadersHeight + m_dataGridView.RowTemplate.Height;
	}

	/// <summary>
	/// The old image is disposed before it is replaced, so the picture box owns the image it shows.
	/// </summary>
	public void LoadImage(Image image)
	{
		m_pictureBoxCollapse.Image.Dispose();
		m_pictureBoxCollapse.Image = image;
	}

	/// <summary>
	/// Inserts or refreshes the row for one request. A request with no status entries whose sender
	/// and receiver match, ignoring case, is skipped. An existing row with the same ID is
	/// overwritten; otherwise a new row goes in at the top, so newer requests appear first.
	/// </summary>
	private void AddRow(Request requestData, bool isUsingMonitor)
	{
		if (requestData.StatusList.Count == 0 && string.Compare(requestData.Sender, requestData.Receiver, ignoreCase: true) == 0)
		{
			return;
		}
		// The first row makes the panel expandable again.
		if (m_dataGridView.Rows.Count == 0)
		{
			IsExpandable = true;
		}
		int rowIndex = -1;
		for (int i = 0; i < m_dataGridView.Rows.Count; i++)
		{
			if (((long)m_dataGridView[5, i].Value) == requestData.ID)
			{
				rowIndex = i;
				break;
			}
		}
		if (-1 == rowIndex)
		{
			m_dataGridView.Rows.Insert(0, 1);
			rowIndex = 0;
		}
		m_dataGridView.Rows[rowIndex].Cells[IndexFrom].Value = " " + requestData.Sender;
		m_dataGridView.Rows[rowIndex].Cells[IndexTo].Value = requestData.UserString;
		m_dataGridView.Rows[rowIndex].Cells[IndexStatus].Value = requestData.StatusString;
		m_dataGridView.Rows[rowIndex].Cells[IndexFile].Value = requestData.WorkedFileName;
		m_dataGridView.Rows[rowIndex].Cells[IndexTimeRequest].Value = requestData.Time;
		m_dataGridView.Rows[rowIndex].Cells[IndexId].Value = requestData.ID;
		// The tooltip is cleared when the monitor is in use, so a row reused for a request keeps
		// no stale text.
		if (!isUsingMonitor)
		{
			m_dataGridView.Rows[rowIndex].Cells[IndexFrom].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.TheWorksharingMonitor;
		}
		else
		{
			m_dataGridView.Rows[rowIndex].Cells[IndexFrom].ToolTipText = string.Empty;
		}
		if (requestData.IsWaiting)
		{
			m_pendingNumber++;
		}
		// Rows whose user lacks the monitor get the grayed style.
		m_dataGridView.Rows[rowIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[rowIndex].DefaultCellStyle, !isUsingMonitor, false, true);
	}

	/// <summary>
	/// Updates a request already shown; a request with no row is ignored. Only To, Status and Time
	/// change here; From, File and ID stay as AddRow wrote them.
	/// </summary>
	private void ReplaceRow(Request request, bool isUsingMonitor)
	{
		int rowIndex = -1;
		for (int i = 0; i < m_dataGridView.Rows.Count; i++)
		{
			if (((long)m_dataGridView[5, i].Value) == request.ID)
			{
				rowIndex = i;
				break;
			}
		}
		if (-1 == rowIndex)
		{
			return;
		}
		// Denied, fully granted and retracted requests are finished, so the row is removed rather
		// than updated.
		if (ERStatus.Denied == request.Status || ERStatus.FullGranted == request.Status || ERStatus.Retract == request.Status)
		{
			m_dataGridView.Rows.RemoveAt(rowIndex);
			if (m_requestHistoryDlg != null && !m_requestHistoryDlg.IsDisposed)
			{
				m_requestHistoryDlg.AddRow(request);
			}
			m_pendingNumber--;
			// Once the last row is gone the header is refreshed and collapsing is disabled.
			if (m_dataGridView.Rows.Count == 0)
			{
				SetHeaderPanel(m_pendingNumber);
				IsExpandable = false;
			}
		}
		else
		{
			m_dataGridView.Rows[rowIndex].Cells[IndexTo].Value = request.UserString;
			m_dataGridView.Rows[rowIndex].Cells[IndexStatus].Value = request.StatusString;
			m_dataGridView.Rows[rowIndex].Cells[IndexTimeRequest].Value = request.Time;
			if (!isUsingMonitor)
			{
				m_dataGridView.Rows[rowIndex].Cells[IndexFrom].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.TheWorksharingMonitor;
			}
			else
			{
				m_dataGridView.Rows[rowIndex].Cells[IndexFrom].ToolTipText = string.Empty;
			}
			m_dataGridView.Rows[rowIndex].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[rowIndex].DefaultCellStyle, !isUsingMonitor, false, true);
		}
	}

	/// <summary>
	/// Removes any row with the request's ID. The pending count is lowered whenever the request is
	/// waiting, whether or not a row was found.
	/// </summary>
	private void DeleteRow(Request requestData)
	{
		for (int i = 0; i < m_dataGridView.Rows.Count; i++)
		{
			if (((long)m_dataGridView[5, i].Value) == requestData.ID)
			{
				m_dataGridView.Rows.RemoveAt(i);
				if (m_dataGridView.Rows.Count == 0)
				{
					SetHeaderPanel(m_pendingNumber);
					IsExpandable = false;
				}
			}
		}
		if (requestData.IsWaiting)
		{
			m_pendingNumber--;
			SetHeaderPanel(m_pendingNumber);
		}
	}

	/// <summary>
	/// Lists the requests of a link. A request qualifies when its record is neither Close nor Open,
	/// its status is Pending, Granted or Redirected, and the user is either a recipient but not the
	/// sender, or the sender but not a recipient. For user Ann, a request she sent to others is
	/// listed, one she sent to herself is not. The result is true on every path.
	/// </summary>
	public bool AddRows(SharingLink link)
	{
		// A new link hands its whole request set to an open history dialog before rows are added.
		if (RecordStatus.New == link.RecordStatus && m_requestHistoryDlg != null && !m_requestHistoryDlg.IsDisposed)
		{
			m_requestHistoryDlg.AddRows(link.RequestSet, link.UserName);
		}
		for (int i = 0; i < link.RequestSet.Count; i++)
		{
			if (RecordStatus.Close != link.RequestSet[i].RecordStatus && RecordStatus.Open != link.RequestSet[i].RecordStatus && ((link.RequestSet[i].ContainUser(link.UserName) && string.Compare(link.RequestSet[i].Sender, link.UserName, ignoreCase: true) != 0) || (!link.RequestSet[i].ContainUser(link.UserName) && string.Compare(link.RequestSet[i].Sender, link.UserName, ignoreCase: true) == 0)) && (ERStatus.Pending == link.RequestSet[i].Status || ERStatus.Granted == link.RequestSet[i].Status || ERStatus.Redirected == link.RequestSet[i].Status))
			{
				bool isUsingMonitor = false;
				// A request whose UId has no session head is treated as having no monitor open.
				if (link.SessionHeadDic.ContainsKey(link.RequestSet[i].UId))
				{
					SessionHead sessionHead = link.SessionHeadDic[link.RequestSet[i].UId];
					isUsingMonitor = sessionHead.IsMonitorOpen;
				}
				AddRow(link.RequestSet[i], isUsingMonitor);
			}
		}
		SetHeaderPanel(m_pendingNumber);
		return true;
	}

	/// <summary>
	/// Removes each request's row, then drops the same requests from an open history dialog.
	/// </summary>
	public void DeleteRows(SharingLink link)
	{
		for (int i = 0; i < link.RequestSet.Count; i++)
		{
			DeleteRow(link.RequestSet[i]);
		}
		if (m_requestHistoryDlg != null && !m_requestHistoryDlg.IsDisposed)
		{
			m_requestHistoryDlg.DeleteRows(link.RequestSet);
		}
	}

	/// <summary>
	/// Applies the link's changes. A user change first rebuilds every row for the new name; each
	/// entry in ChangeRequestSet is then routed by its record status.
	/// </summary>
	public void UpdateData(SharingLink link)
	{
		if (link.IsUserChanged)
		{
			foreach (Request item in link.RequestSet)
			{
				DeleteRow(item);
				// Every request is removed before the same listing test is applied again, so rows
				// follow the new user name. The test here omits the Open check that AddRows uses.
				// A request whose session head is unknown is listed as having no monitor.
				if (RecordStatus.Close != item.RecordStatus && ((item.ContainUser(link.UserName) && string.Compare(item.Sender, link.UserName, ignoreCase: true) != 0) || (!item.ContainUser(link.UserName) && string.Compare(item.Sender, link.UserName, ignoreCase: true) == 0)) && (ERStatus.Pending == item.Status || ERStatus.Granted == item.Status || ERStatus.Redirected == item.Status))
				{
					bool isMonitorOpen = false;
					if (link.SessionHeadDic.ContainsKey(item.UId))
						isMonitorOpen = link.SessionHeadDic[item.UId].IsMonitorOpen;
					AddRow(item, isMonitorOpen);
				}
			}
			SetHeaderPanel(m_pendingNumber);
		}
		foreach (Request changeRequest in link.ChangeRequestSet)
		{
			bool isUsingMonitor = false;
			if (link.SessionHeadDic.ContainsKey(changeRequest.UId))
			{
				SessionHead sessionHead2 = link.SessionHeadDic[changeRequest.UId];
				isUsingMonitor = sessionHead2.IsMonitorOpen;
			}
			switch (changeRequest.RecordStatus)
			{
			case RecordStatus.New:
				// New records face the same user and status test as AddRows, without the record
				// status part.
				if (((changeRequest.ContainUser(link.UserName) && string.Compare(changeRequest.Sender, link.UserName, ignoreCase: true) != 0) || (!changeRequest.ContainUser(link.UserName) && string.Compare(changeRequest.Sender, link.UserName, ignoreCase: true) == 0)) && (ERStatus.Pending == changeRequest.Status || ERStatus.Granted == changeRequest.Status || ERStatus.Redirected == changeRequest.Status))
				{
					AddRow(changeRequest, isUsingMonitor);
				}
				break;
			case RecordStatus.Update:
				ReplaceRow(changeRequest, isUsingMonitor);
				break;
			case RecordStatus.Close:
				DeleteRow(changeRequest);
				break;
			}
			if ((ERStatus.Denied == changeRequest.Status || ERStatus.FullGranted == changeRequest.Status || ERStatus.Granted == changeRequest.Status) && string.Compare(link.UserName, changeRequest.Sender, ignoreCase: true) == 0)
			{
				SetHeaderPanel(m_pendingNumber);
			}
			// The header is refreshed after each change, so its count follows the grid.
			SetHeaderPanel(m_pendingNumber);
		}
	}

	/// <summary>
	/// Restyles rows from the link's current request flags. The tooltip reports the first problem
	/// found: server unreachable, then user not working in the file, then monitor closed. Gray
	/// depends only on the monitor and work flags, not on server access.
	/// </summary>
	public void ChangeRowStyle(SharingLink link)
	{
		for (int i = 0; i < m_dataGridView.Rows.Count; i++)
		{
			long rowRequestId = (long)m_dataGridView[5, i].Value;
			foreach (Request item in link.RequestSet)
			{
				if (rowRequestId != item.ID)
				{
					continue;
				}
				bool isMonitorOpen = item.IsMonitorOpen;
				bool isWork = item.IsWork;
				if (!link.IsCFSConnected)
				{
					m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = Resources.TheCentralFileServer + "\r\n" + Resources.IsNotAccessible;
				}
				else if (!isWork)
				{
					m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = Resources.TheUserIsNotWorkingIn + "\r\n" + Resources.TheRequestedRevitFile;
				}
				else if (!isMonitorOpen)
				{
					m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = Resources.TheUserIsNotUsing + "\r\n" + Resources.TheWorksharingMonitor;
				}
				else
				{
					m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = string.Empty;
				}
				m_dataGridView.Rows[i].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[i].DefaultCellStyle, !isMonitorOpen || !isWork, false, true);
				break;
			}
		}
	}

	/// <summary>
	/// Grays every row that matches one of the link's requests and clears its tooltip; the
	/// server-inaccessible text is set only while ShareOptions.General.IsConnecting holds.
	/// </summary>
	public void GrayRow(SharingLink link)
	{
		for (int i = 0; i < m_dataGridView.Rows.Count; i++)
		{
			long rowRequestId = (long)m_dataGridView[5, i].Value;
			foreach (Request item in link.RequestSet)
			{
				if (rowRequestId == item.ID)
				{
					m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = string.Empty;
					m_dataGridView.Rows[i].DefaultCellStyle = Utility.GetDefaultCellStyle(m_dataGridView.Rows[i].DefaultCellStyle, true, false, true);
					if (ShareOptions.General.IsConnecting)
					{
						m_dataGridView.Rows[i].Cells[IndexFrom].ToolTipText = Resources.TheCentralFileServer + "\r\n" + Resources.IsNotAccessible;
					}
				}
			}
		}
	}

	private void RequestPanel_Resize(object sender, EventArgs e)
	{
		Refresh();
	}

	public void SetHeaderPanelEmpty()
	{
		labelPending.Text = string.Empty;
	}

	/// <summary>
	/// Moves the pending label to just right of the header label and builds its text from the
	/// grid's row count. With 3 rows it reads MidLineation, Blank, 3, Blank, Pending. With no rows
	/// the zero count appears only when CommonSetting.HasTabPage; otherwise the label is blank.
	/// </summary>
	public void SetHeaderPanel(int pendingNumber)
	{
		labelPending.Location = new Point(m_labelHeader.Location.X + m_labelHeader.Width, m_labelHeader.Location.Y);
		if (m_dataGridView.Rows.Count == 0)
		{
			if (CommonSetting.HasTabPage)
			{
				labelPending.Text = Resources.MidLineation + Resources.Blank + Resources.Zero + Resources.Blank + Resources.Pending;
			}
			else
			{
				labelPending.Text = string.Empty;
			}
		}
		else
		{
			labelPending.Text = Resources.MidLineation + Resources.Blank + m_dataGridView.Rows.Count + Resources.Blank + Resources.Pending;
		}
	}

	private void m_dataGridView_Resize(object sender, EventArgs e)
	{
		m_dataGridView.Refresh();
	}

	/// <summary>
	/// Asks the handler for a new dialog when none is live, else brings the existing one forward.
	/// </summary>
	private void PictureBoxHistory_Click(object sender, EventArgs e)
	{
		if (m_requestHistoryDlg == null || m_requestHistoryDlg.IsDisposed)
		{
			this.ShowRequestHistory.Invoke();
		}
		else
		{
			m_requestHistoryDlg.Activate();
		}
	}

	/// <summary>
	/// A new dialog is made on every call; it starts with the top-most option from the general
	/// settings.
	/// </summary>
	public void ShowRequestHistoryDlg(RevitSharingSet revitSharingSet)
	{
		m_requestHistoryDlg = new RequestHistoryDlg(revitSharingSet);
		m_requestHistoryDlg.TopMost = ShareOptions.General.IsOnTop;
		m_requestHistoryDlg.Show();
	}

	public void SetHistoryOnTop(bool isOnTop)
	{
		if (m_requestHistoryDlg != null && !m_requestHistoryDlg.IsDisposed)
		{
			m_requestHistoryDlg.TopMost = isOnTop;
		}
	}

	private void PictureBoxHistory_MouseHover(object sender, EventArgs e)
	{
		m_toolTipHistory.SetToolTip(m_pictureBoxHistory, Resources.History);
	}

	/// <summary>
	/// Active and inactive caption colors show whether the panel's window is active.
	/// </summary>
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

	[Browsable(false)]
	public override int MinimumExpandedHeight => GetMinimumHeight();

	/// <summary>
	/// 114 at 96 DPI and 124 at any other DPI.
	/// </summary>
	public override int DefaultExpandedHeight
	{
		get
		{
			if (CommonSetting.DPINumber == 96f)
			{
				return 114;
			}
			return 124;
		}
	}

	/// <summary>
	/// Reads the IsCollapsed property rather than the argument. A collapsed panel shows the gray
	/// icon when it has nothing to expand; an expanded one shows the expand icon.
	/// </summary>
	protected override void OnStateSwitched(bool isCollapsed)
	{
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

	protected override void Dispose(bool disposing)
	{
		// The tooltip is registered with components, so that container is disposed.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a read-only grid with single full-row selection and no user-added or deleted rows.
	/// The six columns must stay in the order the Index constants assume, and the tooltip is made
	/// with the components container.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(RequestPanel));
		System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
		System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
		System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
		System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
		m_dataGridView = new System.Windows.Forms.DataGridView();
		from = new System.Windows.Forms.DataGridViewTextBoxColumn();
		to = new System.Windows.Forms.DataGridViewTextBoxColumn();
		status = new System.Windows.Forms.DataGridViewTextBoxColumn();
		fileRequested = new System.Windows.Forms.DataGridViewTextBoxColumn();
		timeRequested = new ShareMonitor.UI.DateTimeColumn();
		requestId = new System.Windows.Forms.DataGridViewTextBoxColumn();
		m_panelHeader = new System.Windows.Forms.Panel();
		m_pictureBoxHistory = new System.Windows.Forms.PictureBox();
		m_pictureBoxCollapse = new System.Windows.Forms.PictureBox();
		labelPending = new System.Windows.Forms.Label();
		m_labelHeader = new System.Windows.Forms.Label();
		dateTimeColumn1 = new ShareMonitor.UI.DateTimeColumn();
		m_toolTipHistory = new System.Windows.Forms.ToolTip(components);
		((System.ComponentModel.ISupportInitialize)m_dataGridView).BeginInit();
		m_panelHeader.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)m_pictureBoxHistory).BeginInit();
		((System.ComponentModel.ISupportInitialize)m_pictureBoxCollapse).BeginInit();
		SuspendLayout();
		m_dataGridView.AllowUserToAddRows = false;
		m_dataGridView.AllowUserToDeleteRows = false;
		m_dataGridView.AllowUserToResizeRows = false;
		componentResourceManager.ApplyResources(m_dataGridView, "m_dataGridView");
		m_dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
		m_dataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
		m_dataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
		m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		m_dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
		dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
		dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.ControlLight;
		dataGridViewCellStyle.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
		dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
		dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
		dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
		m_dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
		m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[6] { from, to, status, fileRequested, timeRequested, requestId });
		dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
		dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
		dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
		dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
		dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
		dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
		m_dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
		m_dataGridView.EnableHeadersVisualStyles = false;
		m_dataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
		m_dataGridView.MultiSelect = false;
		m_dataGridView.Name = "m_dataGridView";
		m_dataGridView.ReadOnly = true;
		dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
		dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ControlLightLight;
		dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
		dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
		dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
		dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
		m_dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
		m_dataGridView.RowHeadersVisible = false;
		m_dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		m_dataGridView.RowsDefaultCellStyle = dataGridViewCellStyle4;
		m_dataGridView.RowTemplate.Height = 18;
		m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
		m_dataGridView.StandardTab = true;
		m_dataGridView.Resize += new System.EventHandler(m_dataGridView_Resize);
		componentResourceManager.ApplyResources(from, "from");
		from.Name = "from";
		from.ReadOnly = true;
		from.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		componentResourceManager.ApplyResources(to, "to");
		to.Name = "to";
		to.ReadOnly = true;
		to.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		componentResourceManager.ApplyResources(status, "status");
		status.Name = "status";
		status.ReadOnly = true;
		status.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		componentResourceManager.ApplyResources(fileRequested, "fileRequested");
		fileRequested.Name = "fileRequested";
		fileRequested.ReadOnly = true;
		fileRequested.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		componentResourceManager.ApplyResources(timeRequested, "timeRequested");
		timeRequested.Name = "timeRequested";
		timeRequested.ReadOnly = true;
		componentResourceManager.ApplyResources(requestId, "requestId");
		requestId.Name = "requestId";
		requestId.ReadOnly = true;
		requestId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		componentResourceManager.ApplyResources(m_panelHeader, "m_panelHeader");
		m_panelHeader.BackColor = System.Drawing.SystemColors.ActiveCaption;
		m_panelHeader.Controls.Add(m_pictureBoxHistory);
		m_panelHeader.Controls.Add(m_pictureBoxCollapse);
		m_panelHeader.Controls.Add(labelPending);
		m_panelHeader.Controls.Add(m_labelHeader);
		m_panelHeader.MinimumSize = new System.Drawing.Size(0, 20);
		m_panelHeader.Name = "m_panelHeader";
		componentResourceManager.ApplyResources(m_pictureBoxHistory, "m_pictureBoxHistory");
		m_pictureBoxHistory.Image = ShareMonitor.Properties.Resources.ShowHistory_16x16;
		m_pictureBoxHistory.Name = "m_pictureBoxHistory";
		m_pictureBoxHistory.TabStop = false;
		m_pictureBoxHistory.Click += new System.EventHandler(PictureBoxHistory_Click);
		m_pictureBoxHistory.MouseHover += new System.EventHandler(PictureBoxHistory_MouseHover);
		m_pictureBoxCollapse.Image = ShareMonitor.Properties.Resources.Collapse_16x16;
		componentResourceManager.ApplyResources(m_pictureBoxCollapse, "m_pictureBoxCollapse");
		m_pictureBoxCollapse.Name = "m_pictureBoxCollapse";
		m_pictureBoxCollapse.TabStop = false;
		m_pictureBoxCollapse.Click += new System.EventHandler(PictureBoxCollapse_Click);
		componentResourceManager.ApplyResources(labelPending, "labelPending");
		labelPending.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
		labelPending.Name = "labelPending";
		componentResourceManager.ApplyResources(m_labelHeader, "m_labelHeader");
		m_labelHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
		m_labelHeader.Name = "m_labelHeader";
		componentResourceManager.ApplyResources(dateTimeColumn1, "dateTimeColumn1");
		dateTimeColumn1.Name = "dateTimeColumn1";
		dateTimeColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		BackColor = System.Drawing.SystemColors.ControlLightLight;
		base.Controls.Add(m_panelHeader);
		base.Controls.Add(m_dataGridView);
		MinimumSize = new System.Drawing.Size(0, 20);
		base.Name = "RequestPanel";
		componentResourceManager.ApplyResources(this, "$this");
		base.Resize += new System.EventHandler(RequestPanel_Resize);
		((System.ComponentModel.ISupportInitialize)m_dataGridView).EndInit();
		m_panelHeader.ResumeLayout(false);
		m_panelHeader.PerformLayout();
		((System.ComponentModel.ISupportInitialize)m_pictureBoxHistory).EndInit();
		((System.ComponentModel.ISupportInitialize)m_pictureBoxCollapse).EndInit();
		ResumeLayout(false);
	}
}
