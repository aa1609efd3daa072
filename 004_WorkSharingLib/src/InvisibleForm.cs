/*
 * Hidden tool window that gives this Revit session a unique, findable title and a message handle.
 * When it receives the registered monitor-start message, it raises SendMessageHandle(true). The
 * application uses this to resend all its records to a monitor that started later.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WorkSharingLib
{
    public class InvisibleForm : System.Windows.Forms.Form
    {
        public delegate void SendMessageHandler(bool isAdd);
        public event SendMessageHandler SendMessageHandle;
        /// <summary>
        /// Registering the same string returns the same message id in every process, so the monitor
        /// can broadcast it to all sessions.
        /// </summary>
        private int m_monitorStart = RegisterWindowMessage("JALRANIX_WSM_MONITOR_START");
        private System.ComponentModel.IContainer components;
        [DllImport("User32")]
        public static extern int RegisterWindowMessage(string lpString);

        public InvisibleForm()
        {
            InitializeComponent();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            Guid guid = Guid.NewGuid();
            // A new GUID for each instance makes the title unique. It overrides the designer title
            // and is copied into every record.
            Text = guid.ToString() + "Monitor";
        }

        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            // Reacts only when a handler is attached; the message still goes on to default
            // processing.
            if (m.Msg == m_monitorStart && SendMessageHandle != null)
            {
                SendMessageHandle(true);
            }
            base.DefWndProc(ref m);
        }
        //Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required method for Designer support - do not modify
        //the contents of this method with the code editor.

        //Used by WinForms designer.  Do not modify.
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            //InvisibleForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ClientSize = new System.Drawing.Size(201, 32);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvisibleForm";
            this.Opacity = 0;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "InvisibleForm";
            this.ResumeLayout(false);
        }
    }
}
