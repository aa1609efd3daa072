using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ShareMonitor.UI
{
    /// <summary>
    /// Ten fixed colour blocks, green to red, with a black marker at the current percentage of
    /// min..max.
    /// </summary>
    public class MemUsageGraph : UserControl
    {
        #region Variables
        private IContainer components; // Required designer variable.

        private float m_oldPercent;   // Keep track of the previously painted percentage.
        /// <summary>
        /// The setters keep min &lt;= val &lt;= max; max starts at 100, min and val at 0.
        /// </summary>
        private int min, val, max = 100;
        Color BarColor = Color.Blue;
        #endregion

        #region Constructors
        public MemUsageGraph()
        {
            InitializeComponent();
        }

        public MemUsageGraph(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        #endregion
        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "MemUsageGraph";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Segment widths follow the client width, so any resize repaints.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
        }
        #endregion

        #region Event Handling
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graph = e.Graphics;

            Color[] colors = new Color[10] { Color.FromArgb(0,255,00),
                                             Color.FromArgb(0x66,0xFF,0x66), 
                                             Color.FromArgb(0x66,0xFF,0x33),
                                             Color.FromArgb(0x99,0xFF,0x33),
                                             Color.FromArgb(0xCC,0xFF,0x66),
                                             Color.FromArgb(0xFF,0xFF,0x99),
                                             Color.FromArgb(0xFF,0xCC,0x99),
                                             Color.FromArgb(0xFF,0x99,0x66),
                                             Color.FromArgb(0xFF,0x66,0x00),
                                             Color.FromArgb(0xFF,0x33,0x00)};

            // Determine the percentage of completion; an empty range puts the marker at the start.
            float percent;
            percent = max == min ? 0f : (float)(val - min) / (float)(max - min);

            // Repaint the entire control, if necessary.

            if (percent != m_oldPercent)
                Invalidate();

            // Storing the percent makes the next paint skip the Invalidate above, so a change
            // causes one extra full repaint after a partial one from Value.
            m_oldPercent = percent;


            Rectangle rect = ClientRectangle;
            // Width is cut to a multiple of 10 so the ten segments are equal: 157 px becomes 150,
            // 15 px each.
            rect.Width -= rect.Width % 10;

            int rectWidth = rect.Width / 10;

            // Paint each segment.
            for (int i = 0; i < 10; i++)
            {
                // Segments leave 4 px at top and bottom for the frame strips painted next.
                Rectangle colorRect = new Rectangle(rect.X + i * rectWidth, rect.Y + 4, rectWidth, rect.Height - 8);
                SolidBrush brush = new SolidBrush(colors[i]);
                graph.FillRectangle(brush, colorRect);
                brush.Dispose();
            }

            // Paint the borders around the segmented blocks.
            SolidBrush formBrush = new SolidBrush(this.ParentForm.BackColor);
            // The strips take the parent form's back colour, so the control must sit on a form.
            Rectangle topRect = new Rectangle(rect.X, rect.Y, rect.Width, 4);
            graph.FillRectangle(formBrush, topRect);
            Rectangle bottomRect = new Rectangle(rect.X, rect.Y + rect.Height - 4, rect.Width, 4);
            graph.FillRectangle(formBrush, bottomRect);
            formBrush.Dispose();

            // Marker at x = X + width * percent: a 2 px bar from x + 1 and 8 px caps from x - 2;
            // width 150 at 40% gives x 60.
            Rectangle lastRect = new Rectangle(rect.X + (int)(rect.Width * percent) + 1, rect.Y + 3, 2, rect.Height - 6);

            //切换最后一个矩形的背景色
            SolidBrush lastBrush = new SolidBrush(Color.Black);
            graph.FillRectangle(lastBrush, lastRect);
            lastRect = new Rectangle(rect.X + (int)(rect.Width * percent) - 2, rect.Y + 3, 8, 2);
            graph.FillRectangle(lastBrush, lastRect);
            lastRect = new Rectangle(rect.X + (int)(rect.Width * percent) - 2, rect.Y + rect.Height - 4, 8, 2);
            graph.FillRectangle(lastBrush, lastRect);
            lastBrush.Dispose();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Negative input becomes 0; a minimum above max raises max too, and val is raised to stay
        /// in range.
        /// </summary>
        public int Minimum
        {
            get { return min; }
            set
            {
                // Prevent a negative value.
                if (value < 0)
                {
                    value = 0;
                }

                // Make sure that the minimum value is never set higher than the maximum value.
                if (value > max)
                {
                    max = value;
                }

                min = value;

                // Make sure that the value is still in range.
                if (val < min)
                {
                    val = min;
                }
                // Invalidate the control to get a repaint.
                this.Invalidate();
            }
        }

        /// <summary>
        /// A maximum below min lowers min too, which can make min negative; val is lowered to stay
        /// in range.
        /// </summary>
        public int Maximum
        {
            get { return max; }
            set
            {
                // Make sure that the maximum value is never set lower than the minimum value.
                if (value < min)
                {
                    min = value;

                }

                max = value;

                // Make sure that the value is still in range.
                if (val > max)
                    val = max;

                // Invalidate the control to get a repaint.
                this.Invalidate();
            }
        }

        public int Value
        {
            get { return val; }
            set
            {
                int oldValue = val;

                // Make sure that the value does not stray outside the valid range.
                if (value < min)
                {
                    val = min;
                }
                else if (value > max)
                {
                    val = max;
                }
                else
                {
                    val = value;
                }

                // Invalidate only the changed area.
                float percent;
                // Only the band between the old and new fill widths is repainted; width 200 going
                // from 30% to 50% invalidates X 60 to 100.
                Rectangle newValueRect = this.ClientRectangle;
                Rectangle oldValueRect = this.ClientRectangle;

                // Use a new value to calculate the rectangle for progress.
                percent = (float)(val - min) / (float)(max - min);
                newValueRect.Width = (int)(newValueRect.Width * percent);

                // Use an old value to calculate the rectangle for progress.
                percent = (float)(oldValue - min) / (float)(max - min);
                oldValueRect.Width = (int)(oldValueRect.Width * percent);

                Rectangle invalidRect = new Rectangle();
                if (newValueRect.Width > oldValueRect.Width)
                {
                    // Invalid rectangle is the difference between rectangles.
                    invalidRect.X = oldValueRect.Size.Width;
                    invalidRect.Width = newValueRect.Width - oldValueRect.Width;
                }
                else
                {
                    // Invalid rectangle is the difference between rectangles.
                    invalidRect.X = newValueRect.Size.Width;
                    invalidRect.Width = oldValueRect.Width - newValueRect.Width;
                }
                invalidRect.Height = this.Height;

                // Invalidate the intersection region only.
                this.Invalidate(invalidRect);
            }
        }

        public Color ProgressBarColor
        {
            get
            {
                return BarColor;
            }
            set
            {
                BarColor = value;
                this.Invalidate();
            }
        }
        #endregion

    }
}
