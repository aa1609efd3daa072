/*
 * Draws a grid cell's status text, vertically centred over its back colour and border. When that
 * text equals the Failed resource string, it adds a failure icon after the text and makes clicks
 * open a detail dialog. Paint sets m_isFailed from the text it draws and OnMouseClick reads it, so
 * click behaviour follows the last paint. Callers set FailureContent and CentralFileName, which a
 * click passes through Utility.GetFailureContent to build the dialog text.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using ShareMonitor.Properties;


namespace ShareMonitor.UI
{
   public class EndStatusCell : DataGridViewCell
   {
      /// <summary>
      /// False until the first paint, so clicks on a cell that has not yet been painted do nothing.
      /// </summary>
      private bool m_isFailed = false;
      private string m_failureContent = string.Empty;
      private string m_centralFileName = string.Empty;
      private string m_action = string.Empty;
      private Button m_endStatusButton = null;
      private PictureBox m_endStatusPic = null;
      private Rectangle m_oldCellBound = new Rectangle(new Point(0, 0), new Size(0, 0));

      public EndStatusCell()
      {
         Value = 0;
         m_endStatusPic = new PictureBox();
         m_endStatusButton = new Button();
      }

      public string FailureContent
      {
         get { return m_failureContent; }
         set { m_failureContent = value; }
      }

      public string CentralFileName
      {
         get { return m_centralFileName; }
         set { m_centralFileName = value; }
      }

      public string Action
      {
         get { return m_action; }
         set { m_action = value; }
      }

      public override object Clone()
      {
         EndStatusCell cell;
         Type type = GetType();
         if (type == new EndStatusCell().GetType())
            cell = new EndStatusCell();
         else
            cell = (EndStatusCell)Activator.CreateInstance(type);
         base.Clone();
         return cell;
      }

      /// <summary>
      /// Paint casts formattedValue straight to string, relying on the grid formatting the value to
      /// this type.
      /// </summary>
      public override Type FormattedValueType
      {
         get { return typeof(string); }
      }

      protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
      {
         if (m_isFailed)
         {
            // Only the file-name part of CentralFileName is passed, so a path ending in
            // \reports\a.txt gives a.txt.
            string detail = Utility.GetFailureContent(m_failureContent, Path.GetFileName(m_centralFileName));
            FailureDetailDlg dlg = new FailureDetailDlg(detail);
            dlg.Location = Control.MousePosition;
            // ShowDialog blocks until the dialog closes; the base click handling runs afterwards
            // and only for failed cells.
            dlg.ShowDialog();
            base.OnMouseClick(e);
         }
      }

      protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
         DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
         DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
      {
         cellStyle.Font = new Font("Arial", 8.25F, GraphicsUnit.Point);

         graphics.FillRectangle(new SolidBrush(cellStyle.BackColor), cellBounds);
         PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

         StringFormat format = new StringFormat();
         format.Trimming = StringTrimming.EllipsisWord;
         // The measured height centres the text: a 22-pixel cell with 13-pixel text starts it
         // (22-13)/2+1 = 5 pixels down. The measured width places the icon.
         Size textSize = MeasureTextSize(graphics, (string)formattedValue, cellStyle.Font, TextFormatFlags.Default);

         graphics.DrawString((string)formattedValue, cellStyle.Font, new SolidBrush(cellStyle.ForeColor),
            new Rectangle(new Point(cellBounds.X, cellBounds.Y + (cellBounds.Height - textSize.Height) / 2 + 1),
            new Size(cellBounds.Width, textSize.Height)), format);

         // Each paint records whether the shown status is Failed, so a status that changes later
         // stops the failure dialog.
         m_isFailed = ((string)formattedValue).Equals(Resources.Failed);
         if (m_isFailed)
         {
            // The icon is drawn as a square as tall as the cell, starting right after the measured
            // text.
            graphics.DrawImage(Resources.AccessFailed_16x16, new Rectangle(cellBounds.X + textSize.Width, cellBounds.Y, cellBounds.Height, cellBounds.Height));
         }

      }
   }
}
