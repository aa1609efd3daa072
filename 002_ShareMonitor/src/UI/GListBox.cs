using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ShareMonitor.UI
{
    /// <summary>
    /// GListBox class used for showing the notification
    /// </summary>
    public class GListBox : ListBox
    {
        /// <summary>
        /// GListBoxItem stored the item's contents
        /// </summary>
        public class GListBoxItem
        {
            #region Private members

            private string m_text = string.Empty;
            private string m_time = string.Empty;
            /// <summary>
            /// An image index of -1 means the row has no icon, and OnDrawItem skips drawing one.
            /// </summary>
            private int m_imageIndex = -1;
            /// <summary>
            /// A new item starts bold, marking it as unread. OnDrawItem clears this flag for good
            /// the first time the item is drawn as selected.
            /// </summary>
            private bool m_isBold = true;
            private bool m_gray = false;

            #endregion

            public string Text
            {
                get { return m_text; }
                set { m_text = value; }
            }

            public string Time
            {
                get { return m_time; }
                set { m_time = value; }
            }

            public int ImageIndex
            {
                get { return m_imageIndex; }
                set { m_imageIndex = value; }
            }

            public bool IsBold
            {
                get { return m_isBold; }
                set { m_isBold = value; }
            }

            public bool IsGray
            {
                get { return m_gray; }
                set { m_gray = value; }
            }

            public GListBoxItem(string text, string time, int index)
            {
                m_text = text;
                m_time = time;
                m_imageIndex = index;
            }

            public GListBoxItem(string text, string time)
            {
                m_text = text;
                m_time = time;
            }

            public GListBoxItem(string text, int index)
            {
                m_text = text;
                m_imageIndex = index;
            }

            public GListBoxItem(string text)
                : this(text, -1)
            { }

            public GListBoxItem()
                : this(string.Empty)
            { }

            /// <summary>
            /// Gives the text, a separator from resources, then the time. The fallback path in
            /// OnDrawItem draws this string when there is no valid index.
            /// </summary>
            public override string ToString()
            {
                return string.Concat(m_text, Properties.Resources.Blank, m_time);
            }
        }

        #region Private Members

        // Contents a list of images that can be selected by an item.
        private ImageList m_imageList;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Gets or sets the System.Windows.Forms.ImageList that contains the image
        /// displayed on a notification item.
        /// </summary>
        public ImageList ImageList
        {
            get { return m_imageList; }
            set { m_imageList = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// GListBox Constructor
        /// 1. Sets the drawing style of controls
        /// 2. Specifies the drawing mode and an item will be drawn by your code
        /// 3. Defines the ItemHeight
        /// </summary>
        public GListBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true); // double buffering reduces flicker
            SetStyle(ControlStyles.UserPaint, true); // the control paints itself
            SetStyle(ControlStyles.AllPaintingInWmPaint, true); // ignore message of erasing the back color

            InitializeComponent();

            DrawMode = DrawMode.OwnerDrawFixed;
            // Every row is a fixed 20 pixels tall because the draw mode is OwnerDrawFixed. The
            // panel's minimum expanded height relies on this value.
            ItemHeight = 20;

            // A resize changes the width given to the text, so all rows are repainted. Otherwise
            // the ellipsis and the right-aligned time would be left stale.
            Resize += new EventHandler(GListBox_Resize);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Resizes the List Box
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void GListBox_Resize(object sender, EventArgs e)
        {
            Refresh();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Paint the window by tell each of the items to draw itself
        /// </summary>
        /// <param name="e">Graphics object for drawing</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The control paints itself here because UserPaint is set. Each row goes through
            // OnDrawItem with its selected state passed in, so the owner-draw code runs for both
            // paint paths.
            base.OnPaint(e);
            Rectangle rect = new Rectangle();

            for (int i = 0; i < Items.Count; i++)
            {
                rect = GetItemRectangle(i);

                // if rectangle need update, invoke OnDrawItem() method
                if (e.ClipRectangle.IntersectsWith(rect))
                {
                    // if this item is selected, use the selected mode to draw
                    if ((SelectedItems.Contains(Items[i])) ||
                        (SelectedItem == Items[i]))
                    {
                        OnDrawItem(new DrawItemEventArgs(e.Graphics,
                            Font,
                            rect,
                            i,
                            DrawItemState.Selected,
                            ForeColor,
                            BackColor)
                            );
                    }
                    else
                    {
                        OnDrawItem(new DrawItemEventArgs(e.Graphics,
                            Font,
                            rect,
                            i,
                            DrawItemState.Default,
                            ForeColor,
                            BackColor)
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Redefine the way of drawing item 
        /// Data display is like Outlook Express
        /// </summary>
        /// <param name="e">Graphics object for drawing</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Painting can happen after the last item has been removed, so an empty list draws
            // nothing.
            if (Items.Count == 0)
            {
                return;
            }

            e.DrawBackground();
            e.DrawFocusRectangle();

            SizeF size = new SizeF();
            Size imageSize = new Size();
            GListBoxItem listItem = new GListBoxItem();
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.EllipsisCharacter;
            Rectangle rect = new Rectangle();
            Rectangle bounds = e.Bounds;
            // Font, hotbrush and format are created for every row and disposed at the end. Any
            // early return added after this point must dispose them too.
            Font font = new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Regular);
            SolidBrush hotbrush = new SolidBrush(Color.FromArgb(171, 198, 249));
            Color color = e.ForeColor;

            if (m_imageList != null)
            {
                imageSize = m_imageList.ImageSize;
            }

            try
            {
                if (-1 != e.Index)
                {
                    listItem = (GListBoxItem)Items[e.Index];

                    // Selecting an item marks it as read. This changes the item itself, so it
                    // stays regular weight after the selection moves away.
                    if (((int)e.State & (int)DrawItemState.Selected) != 0)
                    {
                        if (listItem.IsBold == true)
                            listItem.IsBold = false;
                        e.Graphics.FillRectangle(hotbrush, e.Bounds);
                        color = Color.Black;
                    }

                    // While nothing is selected, the first row is highlighted as if it were
                    // selected. AddItem inserts at the top, so this is the newest alert, which is
                    // the one the detail pane shows.
                    if (e.Index == 0 && SelectedItem == null)
                    {
                        e.Graphics.FillRectangle(hotbrush, e.Bounds);
                        color = Color.Black;
                    }

                    if (listItem.IsBold == true)
                    {
                        font.Dispose();
                        font = new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Bold);
                    }

                    // Grey comes after the selection colour, so a greyed item stays grey even when
                    // highlighted.
                    if (listItem.IsGray == true)
                    {
                        color = Color.Gray;
                    }

                    // The time is measured in the row's final font, so a bold row gets the wider
                    // time width.
                    size= e.Graphics.MeasureString(((GListBoxItem)Items[e.Index]).Time, font);

                    // Get text rectangle
                    rect.X = imageSize.Width+1;
                    rect.Y = bounds.Top;
                    // The text gets what is left between the icon and the time. For a 200-pixel
                    // row, a 24-pixel icon and a 50-pixel time, the width is 200 - 24 - 50 - 2 =
                    // 124.
                    rect.Width = bounds.Width - imageSize.Width - (int)size.Width - 2;
                    rect.Height = bounds.Height;
                    if (-1 != listItem.ImageIndex)
                    {
                        ImageList.Draw(e.Graphics, bounds.Left, bounds.Top, listItem.ImageIndex);
                    }

                    using (SolidBrush textBrush = new SolidBrush(color))
                    {
                        // Draw the rest of the text
                        e.Graphics.DrawString(listItem.Text, font, textBrush, rect, format);

                        // Draw the time string
                        e.Graphics.DrawString(listItem.Time, font, textBrush,
                            bounds.Right - size.Width, bounds.Top);
                    }
                }
            }
            catch
            {
                // The fallback draws the text at the row's left edge with no icon or trimming.
                // size keeps whatever was measured before the failure, and may be zero.
                using (SolidBrush foreBrush = new SolidBrush(e.ForeColor))
                using (SolidBrush textBrush = new SolidBrush(color))
                {
                    if (-1 != e.Index)//item not null
                    {
                        e.Graphics.DrawString(listItem.Text, font, foreBrush,
                            bounds.Left, bounds.Top);

                        e.Graphics.DrawString(listItem.Time, font, textBrush,
                            bounds.Right - size.Width, bounds.Top);
                    }
                    else//item is null, draw the control text and item string
                    {
                        e.Graphics.DrawString(this.Text, font, textBrush,
                            bounds.Left, bounds.Top);

                        e.Graphics.DrawString(listItem.ToString(), font, textBrush,
                            bounds.Right - size.Width, bounds.Top);
                    }
                }
            }

            // Draw a border around the item
            using (Pen borderPen = new Pen(hotbrush))
            {
                e.Graphics.DrawRectangle(
                    borderPen,
                    e.Bounds.X - 0.5f,
                    e.Bounds.Y - 1.5f,
                    e.Bounds.Width,
                    e.Bounds.Height);
            }

            // The base call comes after the custom drawing, so handlers attached to DrawItem draw
            // on top of it.
            base.OnDrawItem(e);

            font.Dispose();
            hotbrush.Dispose();
            format.Dispose();
        }

        #endregion

        #region IDisposable methods

        /// <summary>
        /// Disposes of resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.ResumeLayout(false);
        }
        #endregion
    }
}
