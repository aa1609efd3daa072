namespace ShareMonitor.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ShareMonitor.Performance;
    using ShareMonitor.Properties;

    /// <summary>
    /// The full system performance dialog: CPU, physical and virtual memory and disk on one tab,
    /// network traffic on the other. Its panel is shared with the thin background dialog.
    /// </summary>
    public class SystemPerformDlg : SystemPerformBaseDlg
    {
        #region Fields
        private readonly SystemPerformance m_performance;
        /// <summary>
        /// The processor counter is read when the system has it, the system times otherwise.
        /// </summary>
        private readonly bool m_isProcessorExist;

        private Panel m_panel;
        private TabControl m_tabControl;
        private TabPage m_tabPageSystem;
        private TabPage m_tabPageNetwork;
        private Label m_labelCPU;
        private CPUHistogram m_cpuHistogram;
        private CPUUsageCurve m_cpuUsageCurve;
        private Label m_labelPM;
        private MemUsageGraph m_pmGraph;
        private Label m_labelVM;
        private MemUsageGraph m_vmGraph;
        private Label m_labelDisk;
        private MemUsageGraph m_diskGraph;
        private NetUsageGraph m_netGraph;
        private Label m_labelDownload;
        private Label m_labelUpload;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so UpdateFigures can set the controls
        /// directly.
        /// </summary>
        private Timer m_timer;
        #endregion

        #region Constructor
        public SystemPerformDlg(SystemPerformance performance)
            : base(true)
        {
            m_performance = performance;
            // Any failure while probing the counter counts as no processor counter, so the rate
            // falls back to the system times.
            try
            {
                m_isProcessorExist = performance.CPUUsage.IsProcessorExist;
            }
            catch
            {
                m_isProcessorExist = false;
            }
            // m_panel exists only after InitializeComponent has run, so the shared panel and its
            // location are taken after it.
            InitializeComponent();
            SharedPanel = m_panel;
            PanelLocation = m_panel.Location;
        }
        #endregion

        #region Properties
        /// <summary>
        /// A minimized dialog stays minimized instead of turning into the thin dialog.
        /// </summary>
        public bool EnableModeShift
        {
            get { return FormWindowState.Minimized != WindowState; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The full dialog shows the panel plain; the borderless thin dialog gives it a frame.
        /// </summary>
        public void SwitchPanelMode(bool isFullMode)
        {
            m_panel.BorderStyle = isFullMode ? BorderStyle.None : BorderStyle.FixedSingle;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The graphs keep their points in buffers made when they load, so the feed starts once
        /// the dialog has been shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // One update before the first tick, so the figures appear at once rather than a second
            // later.
            UpdateFigures();
            m_timer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopped first so that no tick writes to the controls of a closed form.
            m_timer.Stop();
            base.OnFormClosed(e);
        }
        #endregion

        #region Private Methods
        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateFigures();
        }

        private void SystemPerformDlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ContextHelp.ShowContextualHelp(ContextHelp.ID_WSM_SYSTEM_PERF);
        }

        private void UpdateFigures()
        {
            CPUUsage cpu = m_performance.CPUUsage;
            float cpuRate = m_isProcessorExist ? cpu.UsedRate : cpu.VistaUsedRate;
            m_cpuHistogram.ShowHistogram(cpuRate);
            m_cpuUsageCurve.ShowCurve(cpuRate);

            PMUsage pm = m_performance.PMUsage;
            // Each Get...Info call refreshes its figures, so it has to come before the rate and
            // the free size are read.
            pm.GetPMInfo();
            // The cast truncates, so 87.9 percent shows as 87.
            m_pmGraph.Value = (int)pm.PhysUsedRate;
            m_labelPM.Text = string.Format(Resources.PMFree, GetSizeString(pm.PhysFree));

            VMUsage vm = m_performance.VMUsage;
            vm.GetVMInfo();
            m_vmGraph.Value = (int)vm.VirtualUsedRate;
            m_labelVM.Text = string.Format(Resources.VMFree, GetSizeString(vm.VirtualFree));

            DiskUsage disk = m_performance.DiskUsage;
            disk.GetDiskInfo();
            m_diskGraph.Value = (int)disk.UsedRate;
            m_labelDisk.Text = string.Format(Resources.DiskFree, disk.DiskName, GetSizeString(disk.Free));

            NetUsage net = m_performance.NetUsage;
            m_netGraph.ShowCurve((float)net.DownloadSpeedKbps, (float)net.UploadSpeedKbps);
            m_labelDownload.Text = string.Format(Resources.DownloadSpeed, GetSpeedString(net.DownloadSpeedKbps));
            m_labelUpload.Text = string.Format(Resources.UploadSpeed, GetSpeedString(net.UploadSpeedKbps));
        }

        /// <summary>
        /// Bytes in whole MB, or in GB with one decimal from 1 GB on.
        /// </summary>
        private static string GetSizeString(double bytes)
        {
            // There are 1048576 bytes in a MB. For example, 536870912 bytes is 512 MB and shows in
            // whole MB, while 3221225472 bytes is 3072 MB and shows as 3.0 GB.
            double mb = bytes / 1048576.0;
            if (mb < 1024)
            {
                return ((long)mb).ToString() + Resources.MB;
            }
            return (mb / 1024).ToString("0.0", Utility.CultureForNumber) + Resources.GB;
        }

        /// <summary>
        /// Bits per second in Kbps, Mbps or Gbps, whichever keeps the number below 1000.
        /// </summary>
        private static string GetSpeedString(double bitsPerSecond)
        {
            // The unit is picked before rounding. For example, 999960 bits per second is 999.96
            // Kbps and shows as 1000.0 Kbps, while 1500000 shows as 1.5 Mbps.
            double kbps = bitsPerSecond / 1000;
            if (kbps < 1000)
            {
                return kbps.ToString("0.0", Utility.CultureForNumber) + Resources.Kbps;
            }
            if (kbps < 1000000)
            {
                return (kbps / 1000).ToString("0.0", Utility.CultureForNumber) + Resources.Mbps;
            }
            return (kbps / 1000000).ToString("0.0", Utility.CultureForNumber) + Resources.Gbps;
        }

        private static Label NewLabel(int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(8, y);
            return label;
        }

        private static MemUsageGraph NewGraph(int y)
        {
            MemUsageGraph graph = new MemUsageGraph();
            graph.Location = new Point(8, y);
            graph.Size = new Size(268, 20);
            return graph;
        }

        /// <summary>
        /// On the network tab the graph spans 8 to 158, so the download and upload labels start at
        /// 166 and 186.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemPerformDlg));
            m_panel = new Panel();
            m_tabControl = new TabControl();
            m_tabPageSystem = new TabPage();
            m_tabPageNetwork = new TabPage();
            m_labelCPU = NewLabel(8);
            m_cpuHistogram = new CPUHistogram();
            m_cpuUsageCurve = new CPUUsageCurve();
            m_labelPM = NewLabel(92);
            m_pmGraph = NewGraph(110);
            m_labelVM = NewLabel(136);
            m_vmGraph = NewGraph(154);
            m_labelDisk = NewLabel(180);
            m_diskGraph = NewGraph(198);
            m_netGraph = new NetUsageGraph();
            m_labelDownload = NewLabel(166);
            m_labelUpload = NewLabel(186);
            m_timer = new Timer();
            m_panel.SuspendLayout();
            m_tabControl.SuspendLayout();
            SuspendLayout();

            m_cpuHistogram.Location = new Point(8, 28);
            m_cpuHistogram.Size = new Size(60, 56);
            m_cpuUsageCurve.Location = new Point(76, 28);
            m_cpuUsageCurve.Size = new Size(200, 56);
            resources.ApplyResources(m_labelCPU, "m_labelCPU");
            resources.ApplyResources(m_tabPageSystem, "m_tabPageSystem");
            m_tabPageSystem.Controls.AddRange(new Control[] { m_labelCPU, m_cpuHistogram, m_cpuUsageCurve,
                m_labelPM, m_pmGraph, m_labelVM, m_vmGraph, m_labelDisk, m_diskGraph });

            m_netGraph.Location = new Point(8, 8);
            m_netGraph.Size = new Size(268, 150);
            resources.ApplyResources(m_tabPageNetwork, "m_tabPageNetwork");
            m_tabPageNetwork.Controls.AddRange(new Control[] { m_netGraph, m_labelDownload, m_labelUpload });

            m_tabControl.Dock = DockStyle.Fill;
            m_tabControl.Controls.Add(m_tabPageSystem);
            m_tabControl.Controls.Add(m_tabPageNetwork);
            m_panel.Location = new Point(0, 0);
            m_panel.Size = new Size(300, 252);
            m_panel.Controls.Add(m_tabControl);

            m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(Timer_Tick);

            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = m_panel.Size;
            Controls.Add(m_panel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Icon = Resources.WM;
            resources.ApplyResources(this, "$this");
            HelpRequested += new HelpEventHandler(SystemPerformDlg_HelpRequested);
            m_tabControl.ResumeLayout(false);
            m_panel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
