/*
 * Draws a bar-style CPU meter. Each call to ShowHistogram renders a fresh bitmap with a dim
 * background of nine slot rows, lights rows in proportion to the value, swaps the bitmap into the
 * picture box and prints the rounded percentage in the label. Drawing uses fixed pixel
 * coordinates: two columns at x 14–29 and 31–46, and rows from y 32 up to y 5. These fit a box of
 * about 47 by 33 pixels.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ShareMonitor.UI
{
    public class CPUHistogram : UserControl
    {
        private IContainer components;
        private PictureBox picCPUHistogram;
        private Label labelCPU;

        private Color histogramColor = Color.Lime;
        private float histogramPenWidth = 1F;

        private Color backColor = Color.DarkGreen;
        private float backPenWidth = 1F;
        /// <summary>
        /// The background draws backLayCount - 1 slots, so 10 gives nine rows.
        /// </summary>
        private int backLayCount = 10;

        public CPUHistogram()
        {
            this.InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPUHistogram));
            this.picCPUHistogram = new System.Windows.Forms.PictureBox();
            this.labelCPU = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picCPUHistogram)).BeginInit();
            this.SuspendLayout();
            // 
            // picCPUHistogram
            // 
            this.picCPUHistogram.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.picCPUHistogram, "picCPUHistogram");
            this.picCPUHistogram.Name = "picCPUHistogram";
            this.picCPUHistogram.TabStop = false;
            // 
            // labelCPU
            // 
            this.labelCPU.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelCPU, "labelCPU");
            this.labelCPU.ForeColor = System.Drawing.Color.Lime;
            this.labelCPU.Name = "labelCPU";
            // 
            // CPUHistogram
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelCPU);
            this.Controls.Add(this.picCPUHistogram);
            this.Name = "CPUHistogram";
            ((System.ComponentModel.ISupportInitialize)(this.picCPUHistogram)).EndInit();
            this.ResumeLayout(false);
        }

        public void ShowHistogram(float value)  
        {  
            Bitmap bitmap = this.ShowBackGroud();  
            Graphics gr = Graphics.FromImage(bitmap);  
    
            Pen pen = new Pen(histogramColor, histogramPenWidth);  
            PointF start = new PointF(), end =new PointF(),start2 = new PointF(), end2 = new PointF();  
            
            // The number of lit rows is the smallest integer not below value/10 - 1. So 50 gives 4
            // rows, 20 gives 1, 20.1 gives 2, and 10 or less gives none. Rows stack upward from
            // y=30.
            for (int i = 0; i < (value/10F -1 ); i++)  
            {  
                // Each row is two 1-pixel lines, at y = 30 - 3i and one pixel above, which leaves
                // a 1-pixel gap between rows; row 8 sits at y 6 and 5.
                start= new PointF(14, 30- 3 * i);  
                end  = new PointF(29, 30- 3 * i);  
                start2= new PointF(31, 30- 3 * i);  
                end2 = new PointF(46, 30- 3 * i);  
                gr.DrawLine(pen, start, end);  
                gr.DrawLine(pen, start2, end2);  
    
                start = new PointF(14, 30- 3 * i - 1);  
                end = new PointF(29, 30- 3 * i - 1);  
                start2 = new PointF(31, 30- 3 * i - 1);  
                end2 = new PointF(46, 30- 3 * i - 1);  
                gr.DrawLine(pen, start, end);  
                gr.DrawLine(pen, start2, end2);  
            }  

            gr.Dispose();
            pen.Dispose();
            // The old image is disposed only after the new one is assigned, so the box never holds
            // a disposed bitmap.
            Image oldImage = this.picCPUHistogram.Image;
            this.picCPUHistogram.Image = bitmap;
            if (null != oldImage)
                oldImage.Dispose();
            // Convert.ToInt32 on a float rounds to nearest with ties to even: 72.5 shows 72% and
            // 73.5 shows 74%.
            int iRes = Convert.ToInt32(value, Utility.CultureForNumber);
            this.labelCPU.Text = iRes.ToString() + "%";

        }

        private Bitmap ShowBackGroud()  
        {  
            Pen penBack = new Pen(backColor, backPenWidth);  
            Pen pen = new Pen(histogramColor, histogramPenWidth);  
            Bitmap bitmap = new Bitmap(picCPUHistogram.Width, picCPUHistogram.Height);  
            Graphics gr = Graphics.FromImage(bitmap);  
    
            // The baseline at y=32 is always drawn in the lit colour, just below the lowest slot
            // row.
            PointF start = new PointF(14, 32), end = new PointF(29, 32),start2 = new PointF(31, 32), end2 = new PointF(46, 32);  
            gr.DrawLine(pen, start, end);  
            gr.DrawLine(pen, start2, end2);  
    
            for (int i = 0; i < backLayCount-1; i++)  
            {  
                start = new PointF(14, 30- 3 * i);  
                end = new PointF(29, 30- 3 * i);  
                start2 = new PointF(31, 30 - 3 * i);  
                end2 = new PointF(46, 30 - 3 * i);  
                gr.DrawLine(penBack, start, end);  
                gr.DrawLine(penBack, start2, end2);  
    
                start = new PointF(14, 30 - 3 * i - 1);  
                end = new PointF(29, 30 - 3 * i - 1);  
                start2 = new PointF(31, 30 - 3 * i - 1);  
                end2 = new PointF(46, 30 - 3 * i - 1);  
                gr.DrawLine(penBack, start, end);  
                gr.DrawLine(penBack, start2, end2);  
            }  
            return bitmap;  
        }
    }
}
