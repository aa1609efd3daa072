/*
 * Draws a scrolling CPU-usage curve over a grid. ShowCurve(float) first appends a sample through
 * AddNewValue, which moves every stored point left by curveRemove pixels and places the new one at
 * the right edge. ShowCurve then redraws: RefAndRemoveBackground advances the grid offset by the
 * same step so grid and curve scroll together, and the stored points are joined into one polyline.
 * The point buffer is created in the Load handler, so samples can be added only after the control
 * has loaded.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ShareMonitor.UI
{
    public class CPUUsageCurve : UserControl
    {
        private PictureBox picCurveShow;
        private System.ComponentModel.Container components = null;

        private float yMaxValue = 100F;
        /// <summary>
        /// Left cut-off for drawing: ShowCurve skips points whose X has scrolled below it. It is
        /// zero unless assigned.
        /// </summary>
        private float coordinate;

        private Color backGroundColor = Color.Black;

        /// <summary>
        /// When true, each redraw shifts the vertical grid lines so the grid scrolls with the
        /// curve.
        /// </summary>
        private bool removeGrid = true;
        private Color gridColor = Color.DarkGreen;
        private float gridCompart = 1F;
        private float gridPenWidth = 1F;
        private float gridWidth = 10F;
        private float gridHeight = 10F;

        private Color curveColor = Color.Lime;
        private float curvePenWidth = 1F;
        /// <summary>
        /// Pixels each stored point moves left per added sample; the grid offset grows by the same
        /// step.
        /// </summary>
        private int curveRemove = 2;

        private float rectangleWidth = 1F;
        private Color rectangleColor = Color.White;

        private float yMinValue;
        /// <summary>
        /// Capacity of the point buffer, used when Load creates it and as the full threshold in
        /// AddNewValue.
        /// </summary>
        private int maxNote = 1000;
        private CoordinatesValue[] noteMessages;
        /// <summary>
        /// Count of stored points, and the slot the next sample goes into while the buffer is not
        /// full.
        /// </summary>
        private int noteNow;

        /// <summary>
        /// How far the vertical grid lines sit left of their nominal places; RefAndRemoveBackground
        /// cycles it between 2 and gridWidth.
        /// </summary>
        private float gridRemoveX = 2F;
        private int lastTimeSystemWindowHeight;
        private int lastTimeSystemWindowWidth;

        public CPUUsageCurve()
        {
            this.InitializeComponent();
        }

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPUUsageCurve));
            this.picCurveShow = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picCurveShow)).BeginInit();
            this.SuspendLayout();
            // 
            // picCurveShow
            // 
            this.picCurveShow.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.picCurveShow, "picCurveShow");
            this.picCurveShow.Name = "picCurveShow";
            this.picCurveShow.TabStop = false;
            // 
            // CPUUsageCurve
            // 
            this.Controls.Add(this.picCurveShow);
            this.Name = "CPUUsageCurve";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.CurveControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picCurveShow)).EndInit();
            this.ResumeLayout(false);

        }

        #region 添加的属性

        /// <summary>
        /// The Carve properties only store values, which take effect at the next ShowCurve;
        /// CarveMaxNote also sizes the buffer when Load creates it.
        /// </summary>
        public float CarveYMaxValue
        {
            get
            {
                return yMaxValue;
            }
            set
            {
                yMaxValue = value;
            }
        }

        public float CarveYMinValue
        {
            get
            {
                return yMinValue;
            }
            set
            {
                yMinValue = value;
            }
        }

        public Color CarveBackGroundColor
        {
            get
            {
                return backGroundColor;
            }
            set
            {
                backGroundColor = value;
            }
        }

        public Color CarveGridColor
        {
            get
            {
                return gridColor;
            }
            set
            {
                gridColor = value;
            }
        }

        public float CarveGridCompart
        {
            get
            {
                return gridCompart;
            }
            set
            {
                gridCompart = value;
            }
        }

        public float CarveGridPenWidth
        {
            get
            {
                return gridPenWidth;
            }
            set
            {
                gridPenWidth = value;
            }
        }

        public float CarveGridWidth
        {
            get
            {
                return gridWidth;
            }
            set
            {
                gridWidth = value;
            }
        }

        public float CarveGridHeight
        {
            get
            {
                return gridHeight;
            }
            set
            {
                gridHeight = value;
            }
        }

        public Color CarveCurveColor
        {
            get
            {
                return curveColor;
            }
            set
            {
                curveColor = value;
            }
        }

        public float CarveCurvePenWidth
        {
            get
            {
                return curvePenWidth;
            }
            set
            {
                curvePenWidth = value;
            }
        }

        public int CarveCurveRemove
        {
            get
            {
                return curveRemove;
            }
            set
            {
                curveRemove = value;
            }
        }

        public float CarveRectangleWidth
        {
            get
            {
                return rectangleWidth;
            }
            set
            {
                rectangleWidth = value;
            }
        }

        public Color CarveRectangleColor
        {
            get
            {
                return rectangleColor;
            }
            set
            {
                rectangleColor = value;
            }
        }

        public int CarveMaxNote
        {
            get
            {
                return maxNote;
            }
            set
            {
                maxNote = value;
            }
        }

        #endregion

        #region 共有方法

        /// <summary> 
        /// 绘制网格背景  
        /// </summary>
        /// <returns>返回值就是模拟图位图</returns>
        private Bitmap RefBackground()
        {
            // A zero-size box, such as on a minimized form, gives null instead of a bitmap;
            // ShowCurve checks for this.
            if (picCurveShow.Height < 1 || picCurveShow.Width < 1)
            {
                return null;
            }
            Pen aPen = new Pen(gridColor, gridPenWidth);
            Bitmap bitmap = new Bitmap(picCurveShow.Width, picCurveShow.Height);
            Graphics graphic = Graphics.FromImage(bitmap);
            graphic.Clear(backGroundColor);

            // Horizontal lines run from the bottom edge upward in gridHeight steps, so one always
            // lies on the edge. With height 105 and a step of 10, they fall at 105, 95, ... 5.
            float i = picCurveShow.Height;
            while (i >= 0)
            {
                PointF aPointF = new PointF(0, i);
                PointF aPointF2 = new PointF(picCurveShow.Width, i);
                graphic.DrawLine(aPen, aPointF, aPointF2);
                i = i - gridHeight;
            }

            // Vertical lines step left from the right edge, each shifted left by gridRemoveX; a
            // line that would land left of x=0 is skipped.
            float j = picCurveShow.Width;
            while (j >= 0)
            {
                if (j - gridRemoveX >= 0)
                {
                    PointF aPointF = new PointF(j - gridRemoveX, 0);
                    PointF aPointF2 = new PointF(j - gridRemoveX, picCurveShow.Height);
                    graphic.DrawLine(aPen, aPointF, aPointF2);
                }
                j = j - gridWidth;
            }
            return bitmap;
        }

        private Bitmap RefAndRemoveBackground()
        {
            if (removeGrid)
            {
                // With gridWidth 10 and step 2, the offset runs 2, 4, 6, 8, 10 and then back to 2.
                // Because 10 equals one grid cell, each step still moves the grid by 2 and the
                // scroll looks continuous.
                if (gridRemoveX >= gridWidth)
                {
                    gridRemoveX = 2;
                }
                else
                {
                    gridRemoveX = gridRemoveX + curveRemove;
                }
            }
            return RefBackground();
        }

        /// <summary> 
        /// 显示模拟曲线图 
        /// </summary>
        public void ShowCurve()
        {
            Bitmap aBitmap = RefAndRemoveBackground();
            // A collapsed box, e.g. on a minimized form, has no picture to draw on.
            if (null == aBitmap)
                return;
            Graphics aGraphic = Graphics.FromImage(aBitmap);

            // A polyline needs two points, so until two samples are stored only the grid is shown.
            if (noteNow > 1)
            {
                Point[] aPointArray = new Point[noteNow];
                int j = 0;

                // Points left of coordinate are filtered out into a compacted array, so the
                // polyline starts at the first visible sample.
                for (int i = 0; i <= noteNow - 1; i++)
                {
                    if (noteMessages[i].X >= coordinate)
                    {
                        aPointArray[j].X = noteMessages[i].X;
                        aPointArray[j].Y = noteMessages[i].Y;
                        j = j + 1;
                    }
                }
                Point[] aPointArray2 = new Point[j];
                Array.Copy(aPointArray, 0, aPointArray2, 0, j);
                aGraphic.DrawLines(new Pen(curveColor, curvePenWidth), aPointArray2);
            }
            aGraphic.Dispose();
            Image oldImage = picCurveShow.Image;
            picCurveShow.Image = aBitmap;
            if (null != oldImage)
                oldImage.Dispose();
        }

        public void ShowCurve(float Value)
        {
            AddNewValue(Value);
            ShowCurve();
        }

        #endregion

        #region 私有方法
        private void AddNewValue(float newValue)
        {
            // Buffer full: entries move down one slot, dropping the oldest, and each shifts left.
            // The new sample is written to slot noteNow without raising the count. The loop reads
            // up to index noteNow, the last slot of the buffer.
            if (noteNow >= maxNote - 1)
            {
                for (int i = 0; i < noteNow; i++)
                {
                    noteMessages[i] = noteMessages[i + 1];
                    noteMessages[i].X = noteMessages[i].X - curveRemove;
                }

                noteMessages[noteNow].Value = newValue;
                noteMessages[noteNow].time = DateTime.Now;
                noteMessages[noteNow].X = picCurveShow.Width;
                // Y maps the value onto the box height with 0 at the bottom, dividing by the range
                // width yMaxValue - yMinValue. For example, height 100, range 0–100 and value 25
                // give Y = 100 - 25 = 75.
                noteMessages[noteNow].Y = (int)(picCurveShow.Height - (newValue / (yMaxValue - yMinValue)) * picCurveShow.Height);
                return;
            }

            // Not full: existing points move left by curveRemove, then the new one takes slot
            // noteNow at the right edge. With width 200 and step 2, a sample reaches X = 0 after
            // 100 more samples.
            for (int i = 0; i < noteNow; i++)
            {
                noteMessages[i].X = noteMessages[i].X - curveRemove;
            }

            noteMessages[noteNow].Value = newValue;
            noteMessages[noteNow].time = DateTime.Now;
            noteMessages[noteNow].X = picCurveShow.Width;
            noteMessages[noteNow].Y = (int)(picCurveShow.Height - (newValue / (yMaxValue - yMinValue)) * picCurveShow.Height);
            noteNow = noteNow + 1;
        }

        private void CurveControl_Load(object sender, EventArgs e)
        {
            // The buffer exists only after Load, so ShowCurve must not run before the control has
            // loaded; maxNote is read here. Load runs again when the handle is recreated, and the
            // points kept so far stay with their count.
            if (null == noteMessages)
                noteMessages = new CoordinatesValue[maxNote];
            lastTimeSystemWindowHeight = picCurveShow.Height;
            lastTimeSystemWindowWidth = picCurveShow.Width;
        }
        #endregion
    }
}
