/*
 * Toolbar user control whose buttons open the options dialog, the performance windows, help and
 * the about box.
 */
using System;
using System.Windows.Forms;

using ShareMonitor.Data;
using ShareMonitor.Performance;

namespace ShareMonitor.UI
{
	public partial class SharingToolBar : UserControl
	{
		PfmDlgController m_pfmController = null;

		public SharingToolBar()
		{
			InitializeComponent();
			// The resource texts of both help menu items carry a {0} placeholder that is filled
			// with a fixed string.
			this.helpToolStripMenuItemHelpDoc.Text = 
				string.Format(this.helpToolStripMenuItemHelpDoc.Text, "2027");
			this.helpToolStripMenuItemAbout.Text = 
				string.Format(this.helpToolStripMenuItemAbout.Text, "2027");
		}
		
		private void ToolStripButtonOption_Click(object sender, EventArgs e)
		{
			OptionsDlg optionDlg = new OptionsDlg();
			// TopMost follows the general on-top setting.
			optionDlg.TopMost = ShareOptions.General.IsOnTop;
			optionDlg.ShowDialog();
		}

		private void ToolStripButtonSysPerformance_Click(object sender, EventArgs e)
		{
			// Created on the first click and kept, so later clicks reuse the same controller and
			// its windows through Execute.
			if (null == this.m_pfmController)
			{
				this.m_pfmController = new PfmDlgController();
			}

			this.m_pfmController.Execute();
		}
		
		private void HelpToolStripMenuItemAbout_Click(object sender, EventArgs e)
		{
			AboutDialog aboutDlg = new AboutDialog();
			aboutDlg.TopMost = ShareOptions.General.IsOnTop;
			aboutDlg.ShowDialog();
		}

		private void HelpToolStripMenuItemHelpDoc_Click(object sender, EventArgs e)
		{
			ContextHelp.ShowContextualHelp("HID_WSM_OVERVIEW");
		}
	}
}
