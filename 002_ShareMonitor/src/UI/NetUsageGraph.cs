/*
 * Draws a scrolling bar chart of download and upload rates inside one PictureBox. Callers pass
 * each new pair of rates to ShowCurve(float, float). That method stores the pair through
 * AddNewValue in a fixed-size sample buffer, which is allocated when the control loads, shifting
 * older samples left, and then redraws. Each redraw builds a fresh bitmap with a centre line,
 * draws download bars upward and upload bars downward from that line, and swaps the bitmap into
 * the PictureBox. The Carve properties only get and set the fields read during each redraw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace ShareMonitor.UI
{
    public class NetUsageGraph : UserControl
    {
        private PictureBox picCurveShow;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Releases the designer container when disposing; the base control then disposes its child
        /// controls, including the picture box.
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
        public NetUsageGraph()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetUsageGraph));
            this.picCurveShow = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picCurveShow)).BeginInit();
            this.SuspendLayout();
            // 
            // picCurveShow
            // 
            this.picCurveShow.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.picCurveShow, "picCurveShow");
            this.picCurveShow.Name = "picCurveShow";
            this.picCurveShow.TabStop = false;
            this.Controls.Add(this.picCurveShow);
            this.Name = "NetUsageGraph";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.GraphcControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picCurveShow)).EndInit();
            this.ResumeLayout(false);

        }

        private float yMinValue;
        /// <summary>
        /// Left cutoff for drawing: ShowCurve skips samples whose X is below this value.
        /// </summary>
        private float coordinate;
        /// <summary>
        /// Sample buffer, allocated with maxNote entries at Load; entries 0 to noteNow - 1 are in
        /// use, oldest first.
        /// </summary>
        private SpeedCoordinatesValue[] noteMessages;
        /// <summary>
        /// Count of stored samples; it stops growing at maxNote - 1 (999 with the default), after
        /// which each new sample shifts the buffer instead.
        /// </summary>
        private int noteNow;
        private int lastTimeSystemWindowHeight;
        private int lastTimeSystemWindowWidth;

        /// <summary>
        /// Full-scale rate: a value equal to yMaxValue - yMinValue maps to half the picture height.
        /// </summary>
        private float yMaxValue = 1024 * 1024f;
        private Color backGroundColor = Color.White;
        private bool removeGrid = true;
        private Color gridColor = Color.DarkGreen;
        private float gridPenWidth = 1f;
        private float gridWidth = 10f;
        private float gridHeight = 10f;
        private Color centralLineColor = Color.GreenYellow;
        private float penWidth = 1f;
        /// <summary>
        /// Pixels that every stored sample moves left per new sample; also the step used for
        /// gridRemoveX.
        /// </summary>
        private int pillarMove = 2;
        private float rectangleWidth = 1f;
        private Color downloadColor = Color.GreenYellow;
        private Color uploadColor = Color.Pink;

        /// <summary>
        /// Sets the buffer length when Load runs, so the array size is fixed from then on;
        /// AddNewValue compares noteNow against the current value.
        /// </summary>
        private int maxNote = 1000;

        public float CarveYMaxValue
        {
            get { return yMaxValue; }
            set { yMaxValue = value; }
        }

        public float CarveYMinValue
        {
            get { return yMinValue; }
            set { yMinValue = value; }
        }

        public Color CarveBackGroundColor
        {
            get { return backGroundColor; }
            set { backGroundColor = value; }
        }

        public float CarveGridPenWidth
        {
            get { return gridPenWidth; }
            set { gridPenWidth = value; }
        }

        public float CarveGridWidth
        {
            get { return gridWidth; }
            set { gridWidth = value; }
        }

        public float CarveGridHeight
        {
            get { return gridHeight; }
            set { gridHeight = value; }
        }

        public Color CarveCentralLineColor
        {
            get { return centralLineColor; }
            set { centralLineColor = value; }
        }

        public float CarvePenWidth
        {
            get { return penWidth; }
            set { penWidth = value; }
        }

        public int CarvePillarMove
        {
            get { return pillarMove; }
            set { pillarMove = value; }
        }

        public float CarveRectangleWidth
        {
            get { return rectangleWidth; }
            set { rectangleWidth = value; }
        }

        public Color CarveDownloadColor
        {
            get { return downloadColor; }
            set { downloadColor = value; }
        }

        public Color CarveUploadColor
        {
            get { return uploadColor; }
            set { uploadColor = value; }
        }

        public int CarveMaxNote
        {
            get { return maxNote; }
            set { maxNote = value; }
        }

        /// <summary>
        /// Y of the centre line, using integer division: a height of 101 gives 50.
        /// </summary>
        private int HalfPictureHeight
        {
            get
            {
                return picCurveShow.Height / 2;
            }
        }

        private float gridRemoveX = 2;

        /// <summary>
        /// Returns null when the picture has no area, because a Bitmap needs a positive size, so
        /// callers must check. Otherwise returns a new bitmap, owned by the caller, cleared to the
        /// background colour with the centre line drawn across it.
        /// </summary>
        private Bitmap RefBackground()
        {
            if (picCurveShow.Height < 1 || picCurveShow.Width < 1)
            {
                return null;
            }
            Pen markPen = new Pen(centralLineColor, penWidth);
            Bitmap image = new Bitmap(picCurveShow.Width, picCurveShow.Height);
            Graphics g = Graphics.FromImage(image);
            g.Clear(backGroundColor);
            PointF p1 = new PointF(0, HalfPictureHeight);
            PointF p2 = new PointF(picCurveShow.Width, HalfPictureHeight);
            g.DrawLine(markPen, p1, p2);
            g.Dispose();
            return image;
        }

        /// <summary>
        /// When removeGrid is set, advances gridRemoveX by pillarMove per frame and wraps it to 2
        /// once it reaches gridWidth; with the defaults it goes 4, 6, 8, 10, 2. Then returns a
        /// fresh background.
        /// </summary>
        private Bitmap RefAndRemoveBackground()
        {
            if (removeGrid)
            {
                if (gridRemoveX >= gridWidth)
                {
                    gridRemoveX = 2;
                }
                else
                {
                    gridRemoveX = gridRemoveX + pillarMove;
                }
            }
            return RefBackground();
        }
        /// <summary>
        /// 显示曲线
        /// </summary>
        public void ShowCurve()
        {
            Bitmap image = RefAndRemoveBackground();
            if (image == null)
            {
                return;
            }
            Graphics g = Graphics.FromImage(image);
            // Bars are drawn only once at least two samples exist.
            if (noteNow > 1)
            {
                // Collects the samples at or right of coordinate into a compacted array, then
                // trims it to the kept count so DrawPillars sees no empty slots.
                PointPair[] points = new PointPair[noteNow];
                int pointsCount = 0;
                for (int i = 0; i <= noteNow - 1; i++)
                {
                    if (noteMessages[i].X >= coordinate)
                    {
                        points[pointsCount].X = noteMessages[i].X;
                        points[pointsCount].Y1 = noteMessages[i].Y1;
                        points[pointsCount].Y2 = noteMessages[i].Y2;
                        pointsCount++;
                    }
                }
                PointPair[] points1 = new PointPair[pointsCount];
                Array.Copy(points, 0, points1, 0, pointsCount);
                DrawPillars(g, new Pen(centralLineColor, penWidth), points1);
            }
            g.Dispose();
            // The new image is installed before the old one is disposed, so the PictureBox never
            // holds a disposed bitmap.
            Image oldImage = picCurveShow.Image;
            picCurveShow.Image = image;
            if (null != oldImage)
                oldImage.Dispose();
        }

        /// <summary>
        /// Paints each sample as two 4-pixel-wide bars at its X on the given graphics: the download
        /// bar rises Y1 from the centre line and the upload bar falls Y2 below it. Samples sit
        /// pillarMove (2) pixels apart, so neighbouring bars overlap.
        /// </summary>
        private void DrawPillars(Graphics graphics, Pen pen, PointPair[] points)
        {
            Bitmap image1 = new Bitmap(picCurveShow.Width, picCurveShow.Height);
            Graphics g1 = Graphics.FromImage(image1);
            g1.Clear(backGroundColor);
            for (int i = 0; i < points.Length; i++)
            {
                // With a height of 100 (centre 50) and a Y1 of 25, this rectangle spans y 25 to
                // 50.
                Rectangle rect = new Rectangle(points[i].X, HalfPictureHeight - points[i].Y1, 4, points[i].Y1);
                graphics.FillRectangle(new SolidBrush(downloadColor), rect);

                rect = new Rectangle(points[i].X, HalfPictureHeight, 4, points[i].Y2);
                graphics.FillRectangle(new SolidBrush(uploadColor), rect);
            }
            g1.Dispose();
            image1.Dispose();
        }

        /// <summary>
        /// 绘制指定值
        /// </summary>
        /// <param name="newValueDownload">下载流量</param>
        /// <param name="newValueUpload">上传流量</param>
        public void ShowCurve(float newValueDownload, float newValueUpload)
        {
            // Any exception from storing or drawing is discarded, so that sample is simply not
            // shown; this includes calls made while noteMessages is still null before Load.
            try
            {
                AddNewValue(newValueDownload, newValueUpload);
                ShowCurve();
            }
            catch (Exception)
            {
                return;
            }
        }

        private void AddNewValue(float newValueDownload, float newValueUpload)
        {
            // Full buffer: noteNow stays at maxNote - 1 and each entry takes its successor's data,
            // dropping the oldest. The loop reads i + 1 only up to noteNow, which is still inside
            // the maxNote-length array.
            if (noteNow >= maxNote - 1)
            {
                for (int i = 0; i < noteNow; i++)
                {
                    noteMessages[i] = noteMessages[i + 1];
                    noteMessages[i].X = noteMessages[i].X - pillarMove;
                }
                noteMessages[noteNow].Value = newValueDownload;
                noteMessages[noteNow].time = DateTime.Now;
                // New samples enter at the right edge and move left pillarMove pixels per later
                // sample: with a width of 300 and a pillarMove of 2, X reaches 0 after 150 more
                // samples.
                noteMessages[noteNow].X = picCurveShow.Width;
                // Scales the rate to pixels against yMaxValue - yMinValue without subtracting
                // yMinValue: with a range of 1048576 and a centre of 50, a rate of 524288 gives
                // 25, and the int cast truncates.
                noteMessages[noteNow].Y1 = (int)(newValueDownload / (yMaxValue - yMinValue) * HalfPictureHeight);
                noteMessages[noteNow].Y2 = (int)(newValueUpload / (yMaxValue - yMinValue) * HalfPictureHeight);
            }
            else
            {
                // Not full: existing samples shift left and the new one is appended at noteNow.
                for (int i = 0; i < noteNow; i++)
                {
                    noteMessages[i].X = noteMessages[i].X - pillarMove;
                }
                noteMessages[noteNow].Value = newValueDownload;
                noteMessages[noteNow].time = DateTime.Now;
                noteMessages[noteNow].X = picCurveShow.Width;
                noteMessages[noteNow].Y1 = (int)(newValueDownload / (yMaxValue - yMinValue) * HalfPictureHeight);
                noteMessages[noteNow].Y2 = (int)(newValueUpload / (yMaxValue - yMinValue) * HalfPictureHeight);
                noteNow++;
            }
        }
        /// <summary>
        /// Allocates the sample buffer at maxNote entries and records the picture size.
        /// </summary>
        private void GraphcControl_Load(object sender, EventArgs e)
        {
            noteMessages = new SpeedCoordinatesValue[maxNote];
            lastTimeSystemWindowHeight = this.picCurveShow.Height;
            lastTimeSystemWindowWidth = this.picCurveShow.Width;
        }
    }
}
