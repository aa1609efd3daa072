using ShareMonitor.Properties;

namespace ShareMonitor.UI
{
    partial class HistoryDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryDlg));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dateTimeColumn1 = new DateTimeColumn();
            this.dateTimeColumn2 = new DateTimeColumn();
            this.labelShowMe = new System.Windows.Forms.Label();
            this.labelDays = new System.Windows.Forms.Label();
            this.dataGridViewHistory = new System.Windows.Forms.DataGridView();
            this.user = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestedTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.numOfReloads = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.endStatus = new EndStatusColumn();
            this.timeLasted = new TimeSpanColumn();
            this.startTime = new DateTimeColumn();
            this.finishTime = new DateTimeColumn();
            this.comboBoxDay = new System.Windows.Forms.ComboBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSplitter = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.panelContainer = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewHistory)).BeginInit();
            this.panelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // dateTimeColumn1
            // 
            this.dateTimeColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dateTimeColumn1.DataPropertyName = "StartTime";
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.dateTimeColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dateTimeColumn1, "dateTimeColumn1");
            this.dateTimeColumn1.Name = "dateTimeColumn1";
            this.dateTimeColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dateTimeColumn2
            // 
            this.dateTimeColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dateTimeColumn2.DataPropertyName = "FinishTime";
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.dateTimeColumn2.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dateTimeColumn2, "dateTimeColumn2");
            this.dateTimeColumn2.Name = "dateTimeColumn2";
            this.dateTimeColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // labelShowMe
            // 
            resources.ApplyResources(this.labelShowMe, "labelShowMe");
            this.labelShowMe.Name = "labelShowMe";
            // 
            // labelDays
            // 
            resources.ApplyResources(this.labelDays, "labelDays");
            this.labelDays.Name = "labelDays";
            // 
            // dataGridViewHistory
            // 
            this.dataGridViewHistory.AllowUserToAddRows = false;
            this.dataGridViewHistory.AllowUserToDeleteRows = false;
            this.dataGridViewHistory.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridViewHistory, "dataGridViewHistory");
            this.dataGridViewHistory.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewHistory.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridViewHistory.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewHistory.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.user,
            this.requestedTo,
            this.numOfReloads,
            this.endStatus,
            this.timeLasted,
            this.startTime,
            this.finishTime});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewHistory.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewHistory.EnableHeadersVisualStyles = false;
            this.dataGridViewHistory.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewHistory.Name = "dataGridViewHistory";
            this.dataGridViewHistory.ReadOnly = true;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Arial", 8F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewHistory.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewHistory.RowHeadersVisible = false;
            this.dataGridViewHistory.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Arial", 8F);
            this.dataGridViewHistory.RowsDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewHistory.RowTemplate.Height = 24;
            this.dataGridViewHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewHistory.TabStop = false;
            this.dataGridViewHistory.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewHistory_ColumnHeaderMouseClick);
            // 
            // user
            // 
            this.user.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.user.DataPropertyName = "User";
            dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.user.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.user, "user");
            this.user.Name = "user";
            this.user.ReadOnly = true;
            this.user.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // requestedTo
            // 
            this.requestedTo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.requestedTo.DataPropertyName = "RequestedTo";
            dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.requestedTo.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.requestedTo, "requestedTo");
            this.requestedTo.Name = "requestedTo";
            this.requestedTo.ReadOnly = true;
            // 
            // numOfReloads
            // 
            this.numOfReloads.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.numOfReloads.DataPropertyName = "NumberOfReloads";
            dataGridViewCellStyle9.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.numOfReloads.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.numOfReloads, "numOfReloads");
            this.numOfReloads.Name = "numOfReloads";
            this.numOfReloads.ReadOnly = true;
            // 
            // endStatus
            // 
            this.endStatus.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.endStatus.DataPropertyName = "EndStatus";
            dataGridViewCellStyle10.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.endStatus.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.endStatus, "endStatus");
            this.endStatus.Name = "endStatus";
            this.endStatus.ReadOnly = true;
            this.endStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.endStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // timeLasted
            // 
            this.timeLasted.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.timeLasted.DataPropertyName = "TimeLasted";
            dataGridViewCellStyle11.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.timeLasted.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.timeLasted, "timeLasted");
            this.timeLasted.Name = "timeLasted";
            this.timeLasted.ReadOnly = true;
            this.timeLasted.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.timeLasted.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // startTime
            // 
            this.startTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.startTime.DataPropertyName = "StartTime";
            dataGridViewCellStyle12.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.startTime.DefaultCellStyle = dataGridViewCellStyle12;
            resources.ApplyResources(this.startTime, "startTime");
            this.startTime.Name = "startTime";
            this.startTime.ReadOnly = true;
            this.startTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // finishTime
            // 
            this.finishTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.finishTime.DataPropertyName = "FinishTime";
            dataGridViewCellStyle13.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.finishTime.DefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.finishTime, "finishTime");
            this.finishTime.Name = "finishTime";
            this.finishTime.ReadOnly = true;
            this.finishTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // comboBoxDay
            // 
            this.comboBoxDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDay, "comboBoxDay");
            this.comboBoxDay.Items.AddRange(new object[] {
            resources.GetString("comboBoxDay.Items"),
            resources.GetString("comboBoxDay.Items1"),
            resources.GetString("comboBoxDay.Items2"),
            resources.GetString("comboBoxDay.Items3"),
            resources.GetString("comboBoxDay.Items4")});
            this.comboBoxDay.Name = "comboBoxDay";
            this.comboBoxDay.TabStop = false;
            this.comboBoxDay.SelectedIndexChanged += new System.EventHandler(this.comboBoxDay_SelectedIndexChanged);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSplitter
            // 
            this.buttonSplitter.BackColor = System.Drawing.SystemColors.ActiveBorder;
            resources.ApplyResources(this.buttonSplitter, "buttonSplitter");
            this.buttonSplitter.FlatAppearance.BorderSize = 0;
            this.buttonSplitter.Name = "buttonSplitter";
            this.buttonSplitter.TabStop = false;
            this.buttonSplitter.UseVisualStyleBackColor = false;
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // panelContainer
            // 
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Controls.Add(this.buttonExport);
            this.panelContainer.Controls.Add(this.buttonSplitter);
            this.panelContainer.Controls.Add(this.buttonClose);
            this.panelContainer.Controls.Add(this.comboBoxDay);
            this.panelContainer.Controls.Add(this.dataGridViewHistory);
            this.panelContainer.Controls.Add(this.labelDays);
            this.panelContainer.Controls.Add(this.labelShowMe);
            this.panelContainer.Name = "panelContainer";
            // 
            // HistoryDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Icon = Resources.WM;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.panelContainer);
            this.MinimizeBox = false;
            this.Name = "HistoryDlg";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewHistory)).EndInit();
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DateTimeColumn dateTimeColumn1;
        private DateTimeColumn dateTimeColumn2;
        private System.Windows.Forms.Label labelShowMe;
        private System.Windows.Forms.Label labelDays;
        private System.Windows.Forms.DataGridView dataGridViewHistory;
        private System.Windows.Forms.ComboBox comboBoxDay;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSplitter;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Panel panelContainer;
        private System.Windows.Forms.DataGridViewTextBoxColumn user;
        private System.Windows.Forms.DataGridViewTextBoxColumn requestedTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn numOfReloads;
        private EndStatusColumn endStatus;
        private TimeSpanColumn timeLasted;
        private DateTimeColumn startTime;
        private DateTimeColumn finishTime;
    }
}
