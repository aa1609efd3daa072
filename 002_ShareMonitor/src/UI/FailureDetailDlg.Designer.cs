namespace ShareMonitor.UI
{
   partial class FailureDetailDlg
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
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FailureDetailDlg));
         this.buttonClose = new System.Windows.Forms.Button();
         this.m_textBoxFailureDetail = new System.Windows.Forms.RichTextBox();
         this.SuspendLayout();
         // 
         // buttonClose
         // 
         resources.ApplyResources(this.buttonClose, "buttonClose");
         this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonClose.Name = "buttonClose";
         this.buttonClose.UseVisualStyleBackColor = true;
         this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
         // 
         // m_textBoxFailureDetail
         // 
         resources.ApplyResources(this.m_textBoxFailureDetail, "m_textBoxFailureDetail");
         this.m_textBoxFailureDetail.BackColor = System.Drawing.SystemColors.ControlLightLight;
         this.m_textBoxFailureDetail.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.m_textBoxFailureDetail.Cursor = System.Windows.Forms.Cursors.Arrow;
         this.m_textBoxFailureDetail.DetectUrls = false;
         this.m_textBoxFailureDetail.HideSelection = false;
         this.m_textBoxFailureDetail.Name = "m_textBoxFailureDetail";
         this.m_textBoxFailureDetail.ReadOnly = true;
         this.m_textBoxFailureDetail.ShortcutsEnabled = false;
         this.m_textBoxFailureDetail.TabStop = false;
         // 
         // FailureDetailDlg
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.ControlLightLight;
         this.CancelButton = this.buttonClose;
         this.Controls.Add(this.buttonClose);
         this.Controls.Add(this.m_textBoxFailureDetail);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FailureDetailDlg";
         this.ShowIcon = false;
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.Button buttonClose;
      private System.Windows.Forms.RichTextBox m_textBoxFailureDetail;
   }
}
