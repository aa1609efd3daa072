/*
 * Topmost, fixed-border dialog that shows read-only failure text in 8.25 pt Arial. StartPosition
 * is Manual, so a Location the caller sets before ShowDialog is kept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace ShareMonitor.UI
{
   public partial class FailureDetailDlg : Form
   {
      public FailureDetailDlg(string strFailureDetail)
      {
         InitializeComponent();
         StartPosition = FormStartPosition.Manual;
         m_textBoxFailureDetail.Text = strFailureDetail;
         m_textBoxFailureDetail.Font = new Font("Arial", 8.25f, GraphicsUnit.Point);
         m_textBoxFailureDetail.DeselectAll();
         TopMost = true;
      }

      private void buttonClose_Click(object sender, EventArgs e)
      {
         Close();
      }
   }
}
