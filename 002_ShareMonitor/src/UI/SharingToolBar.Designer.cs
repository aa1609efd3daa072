namespace ShareMonitor.UI
{
	partial class SharingToolBar
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharingToolBar));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.m_toolStripButtonOption = new System.Windows.Forms.ToolStripButton();
			this.m_toolStripButtonSysPer = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
			this.helpToolStripMenuItemHelpDoc = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.m_toolStripButtonOption,
			this.m_toolStripButtonSysPer,
			this.toolStripSeparator1,
			this.toolStripDropDownButton1});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// m_toolStripButtonOption
			// 
			resources.ApplyResources(this.m_toolStripButtonOption, "m_toolStripButtonOption");
			this.m_toolStripButtonOption.Name = "m_toolStripButtonOption";
			this.m_toolStripButtonOption.Click += new System.EventHandler(this.ToolStripButtonOption_Click);
			// 
			// m_toolStripButtonSysPer
			// 
			resources.ApplyResources(this.m_toolStripButtonSysPer, "m_toolStripButtonSysPer");
			this.m_toolStripButtonSysPer.Name = "m_toolStripButtonSysPer";
			this.m_toolStripButtonSysPer.Click += new System.EventHandler(this.ToolStripButtonSysPerformance_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.helpToolStripMenuItemHelpDoc,
			this.helpToolStripMenuItemAbout});
			resources.ApplyResources(this.toolStripDropDownButton1, "toolStripDropDownButton1");
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			// 
			// helpToolStripMenuItemHelpDoc
			// 
			this.helpToolStripMenuItemHelpDoc.Name = "helpToolStripMenuItemHelpDoc";
			resources.ApplyResources(this.helpToolStripMenuItemHelpDoc, "helpToolStripMenuItemHelpDoc");
			this.helpToolStripMenuItemHelpDoc.Click += new System.EventHandler(this.HelpToolStripMenuItemHelpDoc_Click);
			// 
			// helpToolStripMenuItemAbout
			// 
			this.helpToolStripMenuItemAbout.Name = "helpToolStripMenuItemAbout";
			resources.ApplyResources(this.helpToolStripMenuItemAbout, "helpToolStripMenuItemAbout");
			this.helpToolStripMenuItemAbout.Click += new System.EventHandler(this.HelpToolStripMenuItemAbout_Click);
			// 
			// SharingToolBar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Name = "SharingToolBar";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton m_toolStripButtonOption;
		private System.Windows.Forms.ToolStripButton m_toolStripButtonSysPer;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItemHelpDoc;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItemAbout;
	}
}
