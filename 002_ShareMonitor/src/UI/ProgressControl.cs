using ShareMonitor.Properties;
using System.Windows.Forms;

using System.ComponentModel;

namespace ShareMonitor.UI
{
  public partial class ProgressControl : UserControl
  {
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The tooltip is owned by the components container, so Dispose releases it with the control.
    /// Its text is set on mouse move, by stage and cursor position.
    /// </summary>
    private System.Windows.Forms.ToolTip m_toolTip;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // ProgressControl
      // 
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.Name = "ProgressControl";
      this.MouseMove += new MouseEventHandler(this.ProgressControl_MouseMove);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
