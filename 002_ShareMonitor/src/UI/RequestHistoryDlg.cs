/*
 * Shows a grid of change requests for a set of sharing links, keeping those the link's user sent
 * or received and that reached a final status. The constructor restores the saved date range in
 * the combo box, passes each link's request list to AddRows, then sorts by request time
 * descending. AddRows keeps every qualifying request in m_requesList but adds grid rows only for
 * those within the range. RefreshData later rebuilds the grid from that list when the range
 * changes or DeleteRows removes entries, and reapplies the sort column and direction tracked by
 * the header click handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Properties;

namespace ShareMonitor.UI
{
    /// <summary>
    /// 変更申請履歴を表示するダイアログ
    /// </summary>
    public class RequestHistoryDlg : Form
    {
        #region フィールド
        #region DataGridView
        /// <summary>
        /// Column positions in the grid; they follow the order in which InitializeComponent adds
        /// m_from, m_to, m_status, m_file and m_timeRequested, so changing one requires changing
        /// the other.
        /// </summary>
        private const int IndexFrom = 0;
        private const int IndexTo = 1;
        private const int IndexStatus = 2;
        private const int IndexFileName = 3;
        private const int IndexTimeRequested = 4;
        #endregion

        /// <summary>
        /// ソートカラムインデックス
        /// </summary>
        private int m_sortedColumnIndex = IndexTimeRequested;

        /// <summary>
        /// 降順フラグ
        /// </summary>
        private bool m_IsDescending = true;

        /// <summary>
        /// リクエストデータのリスト
        /// </summary>
        private List<Request> m_requesList = new List<Request>();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="revitSharingSet">リビット共有セットデータ</param>
        public RequestHistoryDlg(RevitSharingSet revitSharingSet)
        {
            // InitializeComponent must run first because it creates the grid and combo box and
            // attaches the handlers. Setting the combo box's SelectedIndex below therefore raises
            // ComboBox_SelectedIndexChanged, which runs RefreshData on the still empty list and
            // stores the index.
            InitializeComponent();

            // DataGridViewヘッダーの高さを設定する
            m_dataGridView.ColumnHeadersHeight = (int)CommonSetting.ConvertToDpiLength(23f);

            StartPosition = FormStartPosition.WindowsDefaultLocation;

            #region 画面前回値再現設定
            // 画面の前回値再現が記録されている場合はそれを使用
            if (0 <= ShareOptions.General.IndexERHDlg && ShareMonitor.Data.ShareOptions.General.IndexERHDlg <= 4)
                m_comboBox.SelectedIndex = ShareOptions.General.IndexERHDlg;
            // 記録がない場合は１週間
            else
                m_comboBox.SelectedIndex = 2;
            #endregion

            // 各ローカルユーザの通信リンクを調べ、
            // 関係する変更申請履歴を列挙
            foreach (SharingLink sharingLink in revitSharingSet.LinkSet)
            {
                // Each link adds its matching requests to m_requesList and shows those within the
                // range; the rows are sorted once all links are in.
                AddRows(sharingLink.RequestSet,
                    sharingLink.UserName);
            }
            // Sorting once after all links are added fixes the order that AddRow's top insertions
            // leave. It matches the initial m_sortedColumnIndex and m_IsDescending values, so
            // RefreshData later repeats the same order.
            m_dataGridView.Sort(m_dataGridView.Columns[IndexTimeRequested], ListSortDirection.Descending);

            // ヘッダーの位置の記号を日付降順に設定
            m_dataGridView.Columns[IndexTimeRequested].
                HeaderCell.SortGlyphDirection = SortOrder.Descending;
        }
        #endregion

        #region 閉じるボタン
        /// <summary>
        /// 閉じるボタンをクリックしたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // The index is saved so the range chosen now is restored the next time the dialog is
            // built; ComboBox_SelectedIndexChanged also saves it on each change.
            Close();
            // 画面の前回値再現データの保存
            ShareOptions.General.IndexERHDlg = m_comboBox.SelectedIndex;
        }
        #endregion

        #region 変更履歴行データの追加

        #region 一行追加
        /// <summary>
        /// 一行追加
        /// </summary>
        /// <param name="requestData">変更申請データ</param>
        public void AddRow(Request requestData)
        {
            // Each row is inserted at position 0, so rows appear in reverse order of the calls
            // until the grid is sorted again. The sender cell gets a leading space, and the time
            // cell holds request.Time as is rather than text.
            m_dataGridView.Rows.Insert(0, 1);
            m_dataGridView[IndexFrom, 0].Value = " " + requestData.Sender;
            m_dataGridView[IndexTo, 0].Value = requestData.UserString;
            m_dataGridView[IndexStatus, 0].Value = requestData.StatusString;
            m_dataGridView[IndexFileName, 0].Value = requestData.WorkedFileName;
            m_dataGridView[IndexTimeRequested, 0].Value = requestData.Time;
        }
        #endregion

        #region 変更履歴行データの削除
        private void DeleteRow(Request request)
        {
            // Only the first entry whose ID equals the given request's ID is removed. The grid is
            // not touched here; DeleteRows rebuilds it afterwards.
            for (int i = 0; i < m_requesList.Count; i++)
            {
                if (m_requesList[i].ID == request.ID)
                {
                    m_requesList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// 変更履歴行データの削除
        /// </summary>
        /// <param name="requestList">変更申請データのリスト</param>
        public void DeleteRows(List<Request> requestList)
        {
            foreach (Request request in requestList)
            {
                DeleteRow(request);
            }

            // The grid is rebuilt once after all removals rather than once per request.
            RefreshData();
        }
        #endregion

        #region 変更履歴行データの追加
        /// <summary>
        /// 変更履歴行データの追加
        /// </summary>
        /// <param name="requestList">変更申請データのリスト</param>
        /// <param name="userName">ユーザー名</param>
        public void AddRows(List<Request> requestList, string userName)
        {
            // The range starts at midnight today minus SelectedIndex days. With index 3, a request
            // from any hour three days ago passes and one from four days ago does not. RefreshData
            // uses the same rule.
            DateTime dtThreshold = DateTime.Now.Date.AddDays(-m_comboBox.SelectedIndex);
            // 変更申請データ毎にループ
            foreach (Request request in requestList)
            {
                // 変更申請データの情報を基に行データを作成して加える
                //・データ送信者名に一致する
                //・ユーザー名に一致する                
                if ((request.ContainUser(userName) == true
                    && String.Compare(request.Sender, userName, true) != 0)
                    ||
                    (request.ContainUser(userName) == false
                    && String.Compare(request.Sender, userName, true) == 0))
                {
                    // This is reached only when exactly one of two cases holds: userName is among
                    // the request's users but is not its sender, or userName is its sender
                    // (ignoring case) but is not among its users. A request that lists its sender
                    // as a user is skipped, and so is one that involves neither. Of those left,
                    // only the three statuses below are kept.
                    if (ERStatus.FullGranted == request.Status
                        || ERStatus.Retract == request.Status
                        || ERStatus.Denied == request.Status)
                    {
                        // Requests with an empty sender or no status entries are left out of both
                        // the list and the grid.
                        if (String.Empty != request.Sender
                            && request.StatusList.Count > 0)
                        {
                            // The request is stored even when it is older than the current range,
                            // so widening the range later in RefreshData can show it.
                            this.m_requesList.Add(request);
                            if (request.Time.Date.CompareTo(dtThreshold) >= 0)
                                AddRow(request);
                        }
                    }
                }
            }
        }
        #endregion

        #region リスト再表示
        /// <summary>
        /// リスト再表示
        /// </summary>
        private void RefreshData()
        {
            this.m_dataGridView.Rows.Clear();
            DateTime dtThreshold = DateTime.Now.Date.AddDays(-m_comboBox.SelectedIndex);
            // 変更申請データ毎にループ
            foreach (Request request in m_requesList)
            {
                // 指定日以内に申請されたものを表示する
                if (request.Time.Date.CompareTo(dtThreshold) >= 0)
                    AddRow(request);
            }
            //ソートの再実行
            ListSortDirection direction =
                m_IsDescending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // Reapplies the column and direction last recorded by the header click handler, since
            // inserting rows at the top leaves them unordered.
            m_dataGridView.Sort(m_dataGridView.Columns[m_sortedColumnIndex], direction);
        }
        #endregion
        #endregion

        #region 対象とする申請日数の変更
        /// <summary>
        /// 対象とする申請日数のコンボボックスの選択が変更されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshData();
            // 画面の前回値再現データの保存
            ShareOptions.General.IndexERHDlg = m_comboBox.SelectedIndex;
        }
        #endregion

        #region DataGridView Sort
        /// <summary>
        /// Tracks the sort state that RefreshData reapplies. Clicking a new column makes only that
        /// column sortable, shows a descending arrow and sorts it descending. Clicking the current
        /// column again only flips m_IsDescending, because the grid's automatic sorting on that
        /// column does the sort itself.
        /// </summary>
        private void m_dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            //カラムインデックスが違かったら以下の処理
            if (this.m_sortedColumnIndex != e.ColumnIndex)
            {
                //以前の矢印記号を削除
                m_dataGridView.Columns[this.m_sortedColumnIndex].SortMode =
                    DataGridViewColumnSortMode.NotSortable;

                //ソートされたカラムインデックス値を記憶
                this.m_sortedColumnIndex = e.ColumnIndex;

                //新しいカラムのソートを有効にする
                m_dataGridView.Columns[this.m_sortedColumnIndex].SortMode =
                    DataGridViewColumnSortMode.Automatic;

                //ヘッダにソートされたカラムを表示するため矢印記号を追加
                this.m_dataGridView.Columns[this.m_sortedColumnIndex].
                    HeaderCell.SortGlyphDirection = SortOrder.Descending;

                // 新しいカラムで降順ソート
                m_IsDescending = true;
                m_dataGridView.Sort(m_dataGridView.Columns[this.m_sortedColumnIndex],
                    ListSortDirection.Descending);
            }
            //そうではなかったら、以下の処理
            else
            {
                //ソート方向のフラグを反転
                m_IsDescending = !m_IsDescending;
            }
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label m_labelFront;
        private System.Windows.Forms.Label m_labelBack;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.Button m_buttonClose;
        private DateTimeColumn dateTimeColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_from;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_to;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_status;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_file;
        private DateTimeColumn m_timeRequested;
        private System.Windows.Forms.ComboBox m_comboBox;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 展開可能なデザイナ サポート用のメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestHistoryDlg));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_labelFront = new System.Windows.Forms.Label();
            this.m_labelBack = new System.Windows.Forms.Label();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_from = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_to = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_file = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_timeRequested = new DateTimeColumn();
            this.m_buttonClose = new System.Windows.Forms.Button();
            this.dateTimeColumn1 = new DateTimeColumn();
            this.m_comboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_labelFront
            // 
            resources.ApplyResources(this.m_labelFront, "m_labelFront");
            this.m_labelFront.Name = "m_labelFront";
            // 
            // m_labelBack
            // 
            resources.ApplyResources(this.m_labelBack, "m_labelBack");
            this.m_labelBack.Name = "m_labelBack";
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_dataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_from,
            this.m_to,
            this.m_status,
            this.m_file,
            this.m_timeRequested});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_dataGridView.EnableHeadersVisualStyles = false;
            this.m_dataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_dataGridView.MultiSelect = false;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dataGridView.RowHeadersVisible = false;
            this.m_dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.m_dataGridView.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 8F);
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.TabStop = false;
            this.m_dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_dataGridView_ColumnHeaderMouseClick);
            // 
            // m_from
            // 
            resources.ApplyResources(this.m_from, "m_from");
            this.m_from.Name = "m_from";
            this.m_from.ReadOnly = true;
            // 
            // m_to
            // 
            resources.ApplyResources(this.m_to, "m_to");
            this.m_to.Name = "m_to";
            this.m_to.ReadOnly = true;
            // 
            // m_status
            // 
            resources.ApplyResources(this.m_status, "m_status");
            this.m_status.Name = "m_status";
            this.m_status.ReadOnly = true;
            // 
            // m_file
            // 
            resources.ApplyResources(this.m_file, "m_file");
            this.m_file.Name = "m_file";
            this.m_file.ReadOnly = true;
            // 
            // m_timeRequested
            // 
            resources.ApplyResources(this.m_timeRequested, "m_timeRequested");
            this.m_timeRequested.Name = "m_timeRequested";
            this.m_timeRequested.ReadOnly = true;
            this.m_timeRequested.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_timeRequested.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // m_buttonClose
            // 
            resources.ApplyResources(this.m_buttonClose, "m_buttonClose");
            this.m_buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonClose.Name = "m_buttonClose";
            this.m_buttonClose.UseVisualStyleBackColor = true;
            this.m_buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // dateTimeColumn1
            // 
            resources.ApplyResources(this.dateTimeColumn1, "dateTimeColumn1");
            this.dateTimeColumn1.Name = "dateTimeColumn1";
            this.dateTimeColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dateTimeColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // m_comboBox
            // 
            this.m_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBox.FormatString = "N0";
            this.m_comboBox.FormattingEnabled = true;
            this.m_comboBox.Items.AddRange(new object[] {
            resources.GetString("m_comboBox.Items"),
            resources.GetString("m_comboBox.Items1"),
            resources.GetString("m_comboBox.Items2"),
            resources.GetString("m_comboBox.Items3"),
            resources.GetString("m_comboBox.Items4")});
            resources.ApplyResources(this.m_comboBox, "m_comboBox");
            this.m_comboBox.Name = "m_comboBox";
            this.m_comboBox.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // RequestHistoryDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Icon = global::ShareMonitor.Properties.Resources.WM;
            this.CancelButton = this.m_buttonClose;
            this.Controls.Add(this.m_comboBox);
            this.Controls.Add(this.m_buttonClose);
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_labelBack);
            this.Controls.Add(this.m_labelFront);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestHistoryDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
