using System;
using System.Windows.Forms;
using System.Reflection;
using Res = ShareMonitor.Properties.Resources;

namespace ShareMonitor.UI
{
    public class AboutDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button button1;
        private PictureBox pictureBox1;

        public AboutDialog()
        {
            InitializeComponent();

            string buildVersion =
              Res.BlankFive +
              Res.BlankFive +
              Res.BlankFive +
              Res.Build +
              Res.Colon +
              Res.Blank +
              this.getVersion(Assembly.GetExecutingAssembly()) +
              "\n";

            string copyright = this.getCopyright(Assembly.GetExecutingAssembly()).Replace(
              Res.CopyrightMarkAscii, Res.CopyrightMark) + "\n";

            label1.Text = string.Format(Res.WSMForRevitCaption, "2027") + buildVersion + copyright + label1.Text;

        }

        private string getCopyright(Assembly assembly)
        {
            if (null == assembly)
            {
                return string.Empty;
            }
            try
            {
                AssemblyCopyrightAttribute copy =
                  assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
                return null == copy ? string.Empty : copy.Copyright;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private System.Version getVersion(Assembly assembly)
        {
            if (null == assembly)
            {
                return new System.Version();
            }

            System.Version version = assembly.GetName().Version;

            try
            {
                AssemblyFileVersionAttribute version2 =
                  assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();

                return null == version2
                  ? version
                  : new System.Version(version2.Version);
            }
            catch (Exception)
            {
                return version;
            }
        }
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void AboutDialog_Load(object sender, EventArgs e)
        {
            // The resource title is a format string; its {0} placeholder takes the same literal
            // that the caption uses.
            this.Text = string.Format(this.Text, "2027");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Res.JALRANIX_Maintenance_Subscription_badge_120px;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // AboutDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AboutDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
