/*
 * Shows accepted BalloonMessageRecords as small top-most tool windows, stacked in columns from the
 * bottom-right corner of the screen's working area, and closes them on a timer or on request. The
 * static Add methods only construct a dialog. The private constructor decides whether to show it,
 * lays out its controls by record type, places it with CalculatePosition and adds it to
 * s_balloonList. That list, the working-area size and a position cursor are static and shared, so
 * FormClosing and Paint can re-place every open balloon in list order after one closes or the
 * screen changes.
 */
using ShareMonitor.Data;
using ShareMonitor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   public class BalloonMessagesDlg : Form
   {
      // Adds a warning record
      public static void AddWarningRecord(BalloonMessageRecord newRecord)
      {
         // The constructor shows and registers the balloon itself; the local is not needed
         // afterwards because s_balloonList holds every balloon that was shown.
         BalloonMessagesDlg showDlg = new BalloonMessagesDlg(newRecord);
      }

      public static void AddSystemWarning(Data.Alert alert)
      {
         // Only alerts with status New produce a balloon. Alert types without a case leave type
         // Unknown and image null, and such a record ends in the constructor's default branch, so
         // nothing is shown for them.
         if (RecordStatus.New == alert.Status)
         {
            BalloonMessageType type = BalloonMessageType.Unknown;
            string detail = string.Empty;
            string summary = string.Empty;
            System.Drawing.Bitmap image = null;

            summary = alert.ShortString;
            detail = alert.DetailString;

            switch (alert.Type)
            {
               case AlertType.SlowNetwork:
                  type = BalloonMessageType.SlowNetwork;
                  image = Properties.Resources.Notify_24x24;
                  break;

               case AlertType.DiscSpace:
                  type = BalloonMessageType.DiscSpace;
                  image = Properties.Resources.Alert_24x24;
                  break;

               case AlertType.VMemery:
                  type = BalloonMessageType.VMemery;
                  image = Properties.Resources.Alert_24x24;
                  break;

               case AlertType.PMemery:
                  type = BalloonMessageType.PMemery;
                  image = Properties.Resources.Alert_24x24;
                  break;

               case AlertType.DisNetworkNoPage:
               case AlertType.DisNetworkHasPage:
                  type = BalloonMessageType.DisNetwork;
                  image = Properties.Resources.Alert_24x24;
                  break;
            }

            BalloonMessageRecord newRecord = new BalloonMessageRecord(
               type, image, summary, detail, string.Empty, alert.ID);
            BalloonMessagesDlg showDlg = new BalloonMessagesDlg(newRecord);
         }
      }

      public static void CloseBalloonMessage(BalloonMessageType type, long id)
      {
         // With both a type and an id, the first balloon matching both is closed; with only a type
         // (id -1), the first of that type; otherwise the first with that id. Each branch stops
         // after one Close, because FormClosing removes the closed balloon from s_balloonList and
         // so shifts the indices.
         if ((BalloonMessageType.Unknown != type) && (-1 != id))
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if ((id == s_balloonList[i].m_id) && (type == s_balloonList[i].m_type))
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
         else if (BalloonMessageType.Unknown != type)
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if (type == s_balloonList[i].m_type)
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
         else
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if (id == s_balloonList[i].m_id)
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
      }

      public static void CloseBalloonMessage(BalloonMessageType type, string uid)
      {
         // Same three modes as the id overload, keyed by uid, with an empty uid meaning none was
         // given.
         if ((BalloonMessageType.Unknown != type) && (string.Empty != uid))
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if ((uid == s_balloonList[i].m_uid) && (type == s_balloonList[i].m_type))
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
         else if (BalloonMessageType.Unknown != type)
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if (type == s_balloonList[i].m_type)
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
         else
         {
            for (int i = 0; i < s_balloonList.Count; i++)
            {
               if (uid == s_balloonList[i].m_uid)
               {
                  s_balloonList[i].Close();
                  break;
               }
            }
         }
      }

      public static void CloseBalloonMessage(BalloonMessageType type)
      {
         if (BalloonMessageType.Unknown != type)
         {
            // Closes every balloon of the type. Walking backwards keeps the entries not yet
            // visited at their indices when FormClosing removes the closed one, and the Count
            // check keeps i within the list should it shrink by more than one.
            for (int i = s_balloonList.Count - 1; i >= 0; i--)
            {
               if ((i < s_balloonList.Count) && (type == s_balloonList[i].m_type))
               {
                  s_balloonList[i].Close();
               }
            }
         }
      }

      private BalloonMessagesDlg(BalloonMessageRecord newRecord)
      {
         // A balloon is built only when the record has some text, its category is enabled, the
         // main form is inactive or minimized, and Monitor.IsClosed is false. Otherwise no
         // controls are created and the object is simply dropped.
         if (((string.Empty != newRecord.Summary) || (string.Empty != newRecord.Detail)) && (newRecord.IsShow))
         {
            if ((false == MainForm.IsActive) || (false == MainForm.IsNotMinimized))
            {
               if (false == Monitor.IsClosed)
               {
                  InitializeComponent();

                  m_type = newRecord.Type;
                  m_uid = newRecord.UID;
                  m_id = newRecord.ID;
                  Text = Properties.Resources.Blank + Properties.Resources.Blank + Properties.Resources.Blank + newRecord.Text;
                  switch (newRecord.Type)
                  {
                     case BalloonMessageType.SolvedNotification:
                     case BalloonMessageType.NoMonitor:
                     case BalloonMessageType.NoFile:
                     case BalloonMessageType.STCWaiting:
                     case BalloonMessageType.SameUser:
                     case BalloonMessageType.InvalidSlogHeader:
                     case BalloonMessageType.Crash:
                     case BalloonMessageType.InvalidBuild:
                     case BalloonMessageType.VMemery:
                     case BalloonMessageType.PMemery:
                     case BalloonMessageType.DisNetwork:
                     case BalloonMessageType.DiscSpace:
                     case BalloonMessageType.SlowNetwork:
                        ProcessNotification(newRecord);
                        break;
                     case BalloonMessageType.GetRequest:
                     case BalloonMessageType.GrantedOrDenied:
                        ProcessEditingRequest(newRecord);
                        break;
                     case BalloonMessageType.STCCompleted:
                     case BalloonMessageType.RLCompleted:
                     case BalloonMessageType.STCFailed:
                     case BalloonMessageType.RLFailed:
                        ProcessCentralFileAccess(newRecord);
                        break;
                     case BalloonMessageType.CentralFileUpdated:
                        ProcessCentralFileUpdated(newRecord);
                        break;
                     // Types without a layout, such as Unknown and OpenFailed, stop here after
                     // InitializeComponent: the dialog is never placed, listed or shown.
                     default:
                        return;
                  }

                  Size screenSize = SystemInformation.WorkingArea.Size;
                  // The very first balloon records the working-area size and sits in the
                  // bottom-right corner; e.g. a 1920x1040 area and a 250x100 balloon give x 1670,
                  // y 940, with 940 pixels of space above. s_lastSize is never reset to Empty, so
                  // later balloons are all placed by CalculatePosition from the cursor.
                  if (Size.Empty == s_lastSize)
                  {
                     s_lastSize = screenSize;
                     s_currentPostionX = s_lastSize.Width - Width;
                     s_currentPostionY = s_lastSize.Height - Height;
                     s_restHeighSpace = s_currentPostionY;
                  }
                  else
                  {
                     CalculatePosition(this);
                  }
                  SetDesktopLocation(s_currentPostionX, s_currentPostionY);

                  // Remembered per balloon so FormClosing can derive its column and resume
                  // stacking from the balloon before a closed one.
                  m_locationX = s_currentPostionX;
                  m_locationY = s_currentPostionY;

                  // Added before Show because the Paint raised once the form is shown reads
                  // s_balloonList[0] and re-places every listed balloon, this one included.
                  s_balloonList.Add(this);

                  // start timer
                  if (false == ShareOptions.General.IsStay)
                  {
                     StartTimer();
                  }

                  // show
                  Show();
               }
            }
         }
      }

      /// <summary>
      /// Each tooltip is set and then cleared to an empty string, so no tooltip text is left on
      /// these labels. The tooltips go into components, so they are disposed with the balloon.
      /// </summary>
      private void BalloonMessagesDlg_Load(object sender, EventArgs e)
      {
         components = new Container();
         ToolTip toolTip = new ToolTip(components);
         toolTip.SetToolTip(m_labelNotifactionTitle, "Title");
         toolTip.SetToolTip(m_labelNotifactionTitle, string.Empty);

         ToolTip toolTip1 = new ToolTip(components);
         toolTip1.SetToolTip(m_labelNotificationContent, "Content");
         toolTip1.SetToolTip(m_labelNotificationContent, string.Empty);

         ToolTip toolTip2 = new ToolTip(components);
         toolTip2.SetToolTip(m_labelforCFA, "Central File Access");
         toolTip2.SetToolTip(m_labelforCFA, string.Empty);
      }

      private void BalloonMessagesDlg_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Recovers the closing balloon's column, counted from 1 at the right, from its x; with
         // width 1920 and balloons 250 wide, x 1420 gives (1920-1420)/250 = 2.
         s_currentColumn = (s_lastSize.Width - m_locationX)/Width;
         int index = s_balloonList.IndexOf(this);
         // If a balloon precedes it, the cursor moves back to that balloon so the following ones
         // stack straight above it, and the column count drops by one when that balloon lies
         // further right. A balloon at index 0 resets the cursor to the bottom edge of the
         // rightmost column instead.
         if (index > 0)
         {
            s_currentPostionX = s_balloonList[index - 1].m_locationX;
            s_currentPostionY = s_balloonList[index - 1].m_locationY;
            if (s_currentPostionX > m_locationX)
            {
               --s_currentColumn;
            }
         }
         else
         {
            s_currentPostionX = s_lastSize.Width - Width;
            s_currentPostionY = s_lastSize.Height;
         }
         s_restHeighSpace = s_currentPostionY;

         // Removed only after the cursor is set from its neighbour; every balloon after the gap is
         // then re-placed in order, which slides them down to fill it.
         s_balloonList.RemoveAt(index);

         for (int i = index; i < s_balloonList.Count; i++)
         {
            CalculatePosition(s_balloonList[i]);

            s_balloonList[i].SetDesktopLocation(s_currentPostionX, s_currentPostionY);

            s_balloonList[i].m_locationX = s_currentPostionX;
            s_balloonList[i].m_locationY = s_currentPostionY;
         }
      }

      private void BalloonMessagesDlg_Paint(object sender, PaintEventArgs e)
      {
         Size screenSize = SystemInformation.WorkingArea.Size;

         // Screen size has changed
         if (screenSize != s_lastSize)
         {
            s_lastSize = screenSize;
         }

         // Every paint of any balloon re-stacks the whole list from the bottom of the rightmost
         // column in the current working area, so a screen-size change is picked up. Y starts at
         // the bottom edge because CalculatePosition subtracts each height first. Indexing [0]
         // relies on the painted balloon already being listed.
         s_currentColumn = 1;
         s_currentPostionX = s_lastSize.Width - s_balloonList[0].Width;
         s_currentPostionY = s_lastSize.Height;
         s_restHeighSpace = s_currentPostionY;

         for (int i = 0; i < s_balloonList.Count; i++)
         {
            CalculatePosition(s_balloonList[i]);

            s_balloonList[i].SetDesktopLocation(s_currentPostionX, s_currentPostionY);

            s_balloonList[i].m_locationX = s_currentPostionX;
            s_balloonList[i].m_locationY = s_currentPostionY;
         }
      }

      // When the user clicks the Balloon, bring the main form to the foreground
      private void BalloonMessages_MouseClick(object sender, MouseEventArgs e)
      {
         // The labels and picture box send their MouseClick here as well as the form, so a click
         // anywhere on the balloon brings up the main window.
         Win32API.ShowWindowAsync(MainForm.MainFormHandle, 1);
         Win32API.SetForegroundWindow(MainForm.MainFormHandle);
      }

      private void CalculatePosition(BalloonMessagesDlg message)
      {
         // Stacks the balloon directly above the cursor while the column's remaining height fits
         // it, else opens a new column one balloon-width further left, at the bottom. With a 1040
         // high area and 100 high balloons, the tenth in a column lands at y 40 with 40 left, so
         // the eleventh goes to column 2 at x 1920-2*250 = 1420, y 940.
         if (s_restHeighSpace >= message.Height)
         {
            s_currentPostionY -= message.Height;
            s_restHeighSpace -= message.Height;
         }
         else
         {
            ++s_currentColumn;
            s_currentPostionX = s_lastSize.Width - message.Width * s_currentColumn;
            s_currentPostionY = s_lastSize.Height - message.Height;
            s_restHeighSpace = s_currentPostionY;
         }

         // A column that would start past the left screen edge wraps back to the bottom of column
         // 1, so placement starts over there.
         if (s_currentPostionX < 0)
         {
            s_currentColumn = 1;
            s_currentPostionX = s_lastSize.Width - message.Width;
            s_currentPostionY = s_lastSize.Height - message.Height;
            s_restHeighSpace = s_currentPostionY;
         }
      }

      private void ProcessCentralFileAccess(BalloonMessageRecord newRecord)
      {
         Size sizeMessage = new Size();
         string messageAll = string.Empty;
         System.Drawing.Graphics graphics = CreateGraphics();
         Font font = new Font("Arial", 9);
         const TextFormatFlags flags = (TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);

         // picture
         if (null == newRecord.Image)
         {
            // Without an image, the text label is widened over the picture's place, leaving a
            // 10-pixel margin at each side.
            m_labelforCFA.Width = Width - 20;
            m_labelforCFA.Location = new Point(10, m_labelforCFA.Location.Y);
         }
         else
         {
            m_pictureBoxAlert.Image = newRecord.Image;
            m_pictureBoxAlert.Visible = true;
         }

         // message
         if (string.Empty == newRecord.Detail)
         {
            messageAll = newRecord.Summary;
         }
         else
         {
            // Summary and detail are joined with two carriage returns; an empty detail gives the
            // summary alone.
            messageAll = newRecord.Summary + "\r\r" + newRecord.Detail;
         }
         // Measures the wrapped text at the label's width with unbounded height (int.MaxValue).
         // The next line then sets the outer height to frame size plus text height plus 20, e.g. a
         // 120 high form with a 100 high client area and 45 pixels of text becomes 120-100+45+20 =
         // 85.
         sizeMessage = TextRenderer.MeasureText(graphics, messageAll, font, new Size(m_labelforCFA.Width, 2147483647), flags);
         Height = Height - ClientSize.Height + sizeMessage.Height + 20;
         m_labelforCFA.Text = messageAll;
         m_labelforCFA.Visible = true;

         // Free
         font.Dispose();
         graphics.Dispose();
      }

      private void ProcessCentralFileUpdated(BalloonMessageRecord newRecord)
      {
         // Same layout as a notification, with no resizing, so the form keeps its designed height
         // and AutoEllipsis trims text that does not fit.
         m_pictureBoxAlert.Image = newRecord.Image;
         m_pictureBoxAlert.Visible = true;

         m_labelNotifactionTitle.Font = new Font(m_labelNotifactionTitle.Font.FontFamily, m_labelNotifactionTitle.Font.Size, FontStyle.Bold);
         m_labelNotifactionTitle.Text = newRecord.Summary;
         m_labelNotifactionTitle.Visible = true;

         m_labelNotificationContent.Text = newRecord.Detail;
         m_labelNotificationContent.Visible = true;
      }

      // resize height
      private void ProcessEditingRequest(BalloonMessageRecord newRecord)
      {
         Size sizeSummary = new Size();
         System.Drawing.Graphics graphics = this.CreateGraphics();
         Font font = new Font("Arial", 9);
         const TextFormatFlags flags = (TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);

         // picture
         if (null == newRecord.Image)
         {
            m_labelforCFA.Width = Width - 20;
            m_labelforCFA.Location = new Point(10, m_labelforCFA.Location.Y);
         }
         else
         {
            m_pictureBoxAlert.Image = newRecord.Image;
            m_pictureBoxAlert.Visible = true;
         }

         // title
         sizeSummary = TextRenderer.MeasureText(graphics, newRecord.Summary, font, new Size(m_labelforCFA.Width, 2147483647), flags);
         Height = Height - ClientSize.Height + sizeSummary.Height + 20;
         m_labelforCFA.Text = newRecord.Summary;
         m_labelforCFA.Visible = true;

         // Free
         font.Dispose();
         graphics.Dispose();
      }

      private void ProcessNotification(BalloonMessageRecord newRecord)
      {
         m_labelNotifactionTitle.Font = new Font(m_labelNotifactionTitle.Font.FontFamily, m_labelNotifactionTitle.Font.Size, FontStyle.Bold);
         m_labelNotifactionTitle.Text = newRecord.Summary;
         m_labelNotifactionTitle.Visible = true;

         m_pictureBoxAlert.Image = newRecord.Image;
         m_pictureBoxAlert.Visible = true;

         m_labelNotificationContent.Text = newRecord.Detail;
         m_labelNotificationContent.Visible = true;
      }

      private void StartTimer()
      {
         m_timer = new Timer();
         m_timer.Enabled = true;
         // ShareOptions.General.Second is in seconds; e.g. 5 gives a 5000 ms interval.
         m_timer.Interval = ShareOptions.General.Second * 1000;
         m_timer.Start();
         // Attaching Tick after Start is still in time: a Windows Forms timer raises Tick through
         // this thread's message loop, which cannot run before this call returns.
         m_timer.Tick += new EventHandler(Timer_Tick);
      }

      private void Timer_Tick(object sender, EventArgs e)
      {
         // Close raises FormClosing, which removes the balloon from s_balloonList and re-stacks
         // the balloons after it.
         Visible = false;
         m_timer.Stop();
         m_timer.Tick -= new EventHandler(Timer_Tick);
         m_timer.Dispose();

         Close();
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         Visible = false;
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         // A balloon closed before its timer ticked stops the timer here.
         if (disposing && (m_timer != null))
         {
            m_timer.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI.BalloonMessagesDlg));
         m_labelNotifactionTitle = new Label();
         m_pictureBoxAlert = new PictureBox();
         m_labelNotificationContent = new Label();
         m_labelforCFA = new Label();
         ((ISupportInitialize)(m_pictureBoxAlert)).BeginInit();
         SuspendLayout();
         // 
         // m_labelNotifactionTitle
         //
         resources.ApplyResources(m_labelNotifactionTitle, "m_labelNotifactionTitle");
         m_labelNotifactionTitle.AutoEllipsis = true;
         m_labelNotifactionTitle.ForeColor = Color.Black;
         m_labelNotifactionTitle.Name = "m_labelNotifactionTitle";
         m_labelNotifactionTitle.MouseClick += new MouseEventHandler(BalloonMessages_MouseClick);
         // 
         // m_pictureBoxAlert
         // 
         m_pictureBoxAlert.Image = Properties.Resources.Alert_24x24;
         resources.ApplyResources(m_pictureBoxAlert, "m_pictureBoxAlert");
         m_pictureBoxAlert.Name = "m_pictureBoxAlert";
         m_pictureBoxAlert.TabStop = false;
         m_pictureBoxAlert.MouseClick += new MouseEventHandler(BalloonMessages_MouseClick);
         // 
         // m_labelNotificationContent
         // 
         resources.ApplyResources(m_labelNotificationContent, "m_labelNotificationContent");
         m_labelNotificationContent.AutoEllipsis = true;
         m_labelNotificationContent.Name = "m_labelNotificationContent";
         m_labelNotificationContent.MouseClick += new MouseEventHandler(BalloonMessages_MouseClick);
         // 
         // m_labelforCFA
         // 
         resources.ApplyResources(m_labelforCFA, "m_labelforCFA");
         m_labelforCFA.AutoEllipsis = true;
         m_labelforCFA.Name = "m_labelforCFA";
         m_labelforCFA.MouseClick += new MouseEventHandler(BalloonMessages_MouseClick);
         // 
         // BalloonMessagesDlg
         //
         resources.ApplyResources(this, "$this");
         AutoScaleMode = AutoScaleMode.Font;
         BackColor = SystemColors.ControlLightLight;
         Controls.Add(m_labelNotificationContent);
         Controls.Add(m_labelNotifactionTitle);
         Controls.Add(m_pictureBoxAlert);
         Controls.Add(m_labelforCFA);
         ForeColor = SystemColors.ControlText;
         FormBorderStyle = FormBorderStyle.FixedToolWindow;
         MaximizeBox = false;
         MinimizeBox = false;
         Name = "BalloonMessagesDlg";
         ShowInTaskbar = false;
         TopMost = true;
         Paint += new PaintEventHandler(BalloonMessagesDlg_Paint);
         MouseClick += new MouseEventHandler(BalloonMessages_MouseClick);
         FormClosing += new FormClosingEventHandler(BalloonMessagesDlg_FormClosing);
         Load += new EventHandler(BalloonMessagesDlg_Load);
         ((ISupportInitialize)(m_pictureBoxAlert)).EndInit();
         ResumeLayout(false);
      }
      #endregion

      private IContainer components = null;
      /// <summary>
      /// Created only for balloons that close themselves; stays null while
      /// ShareOptions.General.IsStay is set.
      /// </summary>
      private Timer m_timer = null;
      private BalloonMessageType m_type = BalloonMessageType.Unknown;
      private string m_uid = string.Empty;
      private long m_id = -1;
      private Label m_labelNotifactionTitle;
      private PictureBox m_pictureBoxAlert;
      private Label m_labelNotificationContent;
      private Label m_labelforCFA;
      private int m_locationX = 0;
      private int m_locationY = 0;

      /// <summary>
      /// Every shown balloon in creation order, which is also stacking order; entries are added in
      /// the constructor and removed in FormClosing.
      /// </summary>
      static private IList<BalloonMessagesDlg> s_balloonList = new List<BalloonMessagesDlg>();
      static private Size s_lastSize = Size.Empty;
      /// <summary>
      /// The shared placement cursor holds the current column (counted from 1 at the right), the
      /// top-left of the most recently placed balloon, and the free height above it in that column.
      /// After each placement step, that free height equals the cursor's y.
      /// </summary>
      static private int s_currentColumn = 1;
      static private int s_currentPostionX = 0;
      static private int s_currentPostionY = 0;
      static private int s_restHeighSpace = 0;
   }
}
