/*
 * A modal dialog edits the shared ShareOptions settings across four tabs: General, Central File
 * Access, Editing Requests and Notifications. The constructor copies each ShareOptions value into
 * its control, and SaveOptionSetting copies the controls back. OK saves and then closes, and
 * Cancel restores the controls from ShareOptions and then closes, so in both cases the FormClosing
 * check finds no difference and does not prompt. Closing any other way with unsaved edits asks
 * whether to save, discard or stay open.
 */
using ShareMonitor.Data;
using ShareMonitor.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
    /// <summary>
    /// Options dialog
    /// </summary>
    public class OptionsDlg : Form
    {
        private IContainer components;

        private TabControl tabControlOptions;      // Tab control for options
        private TabPage tabPageGeneral;            // Tab General
        private TabPage tabPageCFA;                // Tab CFA
        private TabPage tabPageRequests;           // Tab Requests
        private TabPage tabPageNotifications;      // Tab Notifications

        /// <summary>
        /// Holds only checkBoxOnTop.
        /// </summary>
        private GroupBox groupBoxWM;
        private CheckBox checkBoxOnTop;            // Always on Top

        /// <summary>
        /// Holds both radio buttons, so checking one clears the other, plus the seconds spinner and
        /// its label.
        /// </summary>
        private GroupBox groupBoxDA;
        private RadioButton radioButtonDisappear;  // Disappear
        private RadioButton radioButtonSUC;        // Stay Until Checked
        private NumericUpDown numericUpDownSecond; // Second (Disappear)

        private Button buttonOK;    // OK Button
        private Button buttonCancel;// Cancel Button

        private CheckBox checkBoxGetNotification;  // Notice when a notification is received(immediately).
        private Label labelNotifications;          // "Get a Notification"
        private CheckBox checkBoxResolved;         // Resolved OK
        private CheckBox checkBoxSTCComplete;      // Send to Central Complete
        private Label labelCFA;                    // Central File Access
        private CheckBox checkBoxRLFail;           // Relinquish Fail
        private CheckBox checkBoxRLComplete;       // Relinquish Complete
        private CheckBox checkBoxSTCFail;          // Send to Central Fail
        private CheckBox checkBoxOutDate;          // Out of Date

        private CheckBox checkBoxGrantDeny;        // Grant or Deny
        private CheckBox checkBoxGetRequest;       // Get a Request
        private Label labelRequests;               // "Editing Requests"

        /// <summary>
        /// The constructor places this label just right of the seconds spinner.
        /// </summary>
        private Label labelSecond;

        /// <summary>
        /// start up
        /// </summary>
        public OptionsDlg()
        {
            // Builds the controls with designer defaults, such as spinner value 7 in the range 3
            // to 30. The lines below then overwrite every setting from ShareOptions.
            InitializeComponent();

            {
                // Places the spinner 3 px past the right edge of the Disappear button, whatever
                // width the resources gave it. For example, a button at X=10 with width 80 puts
                // the spinner at X=93.
                numericUpDownSecond.Location = new System.Drawing.Point(radioButtonDisappear.Location.X + radioButtonDisappear.Width + 3,numericUpDownSecond.Location.Y);
                // Places the label 3 px past the spinner's new right edge, so it must run after
                // the spinner line.
                labelSecond.Location         = new System.Drawing.Point(numericUpDownSecond.Location.X + numericUpDownSecond.Width + 3,labelSecond.Location.Y);
            }

            // General
            checkBoxOnTop.Checked         = ShareOptions.General.IsOnTop;
            // Both radios share groupBoxDA, so if both stored flags are true, the later Disappear
            // assignment wins and SUC is unchecked.
            radioButtonSUC.Checked        = ShareOptions.General.IsStay;
            // The seconds box is editable only in Disappear mode; the CheckedChanged handler keeps it
            // so afterwards, but is not raised when the state stays as it was.
            radioButtonDisappear.Checked  = ShareOptions.General.IsDisappear;
            numericUpDownSecond.Enabled   = radioButtonDisappear.Checked;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside 3 to 30, so a
            // stored Second must lie in that range. The value is loaded even while the spinner is
            // disabled.
            numericUpDownSecond.Value     = ShareOptions.General.Second;

            // Central File Access
            checkBoxSTCComplete.Checked = ShareOptions.CentralFileAccess.IsShowSTCComplete;
            checkBoxSTCFail.Checked     = ShareOptions.CentralFileAccess.IsShowSTCFail;
            checkBoxRLComplete.Checked  = ShareOptions.CentralFileAccess.IsShowRLComplete;
            checkBoxRLFail.Checked      = ShareOptions.CentralFileAccess.IsShowRLFail;
            checkBoxOutDate.Checked     = ShareOptions.CentralFileAccess.IsShowOutDate;

            // Editing Requests
            checkBoxGetRequest.Checked      = ShareOptions.EditingRequests.IsShowGetRequest;
            checkBoxGrantDeny.Checked       = ShareOptions.EditingRequests.IsShowGrantDeny;

            // Notifications
            checkBoxGetNotification.Checked = ShareOptions.Notifications.IsShowGetNotification;
            checkBoxResolved.Checked        = ShareOptions.Notifications.IsShowResolved;
        }

        /// <summary>
        /// Radio button (Disappear) clicked
        /// </summary>
        private void RadioButtonDisappear_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged is raised both on check and on uncheck. Clicking SUC unchecks
            // Disappear and lands here with false, which disables the spinner.
            if (radioButtonDisappear.Checked)
            {
                numericUpDownSecond.Enabled = true;
            }
            else
            {
                numericUpDownSecond.Enabled = false;
            }
            return;
        }

        /// <summary>
        /// OK clicked
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // Saving before Close makes the controls equal ShareOptions, so OptionsDlg_FormClosing
            // sees no change and shows no prompt.
            SaveOptionSetting();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// save to options structure
        /// </summary>
        private void SaveOptionSetting()
        {
            // General
            // Always on Top changed
            if (ShareOptions.General.IsOnTop != checkBoxOnTop.Checked)
            {
                // Only set to true when the on-top value differs, and never cleared in this
                // method, so an earlier true survives a later save that changes nothing.
                ShareOptions.IsChangedTop = true;
            }
            ShareOptions.General.IsOnTop        = checkBoxOnTop.Checked;
            ShareOptions.General.IsStay         = radioButtonSUC.Checked;
            ShareOptions.General.IsDisappear    = radioButtonDisappear.Checked;
            // Second is stored even in Stay Until Checked mode, so the last spinner value is kept
            // for later.
            ShareOptions.General.Second         = (int)numericUpDownSecond.Value;

            // Central File Access
            ShareOptions.CentralFileAccess.IsShowSTCComplete  = checkBoxSTCComplete.Checked;
            ShareOptions.CentralFileAccess.IsShowSTCFail      = checkBoxSTCFail.Checked;
            ShareOptions.CentralFileAccess.IsShowRLComplete   = checkBoxRLComplete.Checked;
            ShareOptions.CentralFileAccess.IsShowRLFail       = checkBoxRLFail.Checked;
            ShareOptions.CentralFileAccess.IsShowOutDate      = checkBoxOutDate.Checked;

            // Editing Requests
            ShareOptions.EditingRequests.IsShowGetRequest     = checkBoxGetRequest.Checked;
            ShareOptions.EditingRequests.IsShowGrantDeny      = checkBoxGrantDeny.Checked;

            // Notifications
            ShareOptions.Notifications.IsShowGetNotification  = checkBoxGetNotification.Checked;
            ShareOptions.Notifications.IsShowResolved         = checkBoxResolved.Checked;
        }

        /// <summary>
        /// Cancel clicked
        /// </summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // recover display value
            // General
            checkBoxOnTop.Checked           = ShareOptions.General.IsOnTop;
            // Restoring the controls makes the FormClosing comparison find no difference, so
            // Cancel closes without a prompt. Restoring Disappear can raise CheckedChanged, which
            // re-syncs the spinner's Enabled state.
            radioButtonSUC.Checked          = ShareOptions.General.IsStay;
            radioButtonDisappear.Checked    = ShareOptions.General.IsDisappear;
            numericUpDownSecond.Value       = ShareOptions.General.Second;

            // Central File Access
            checkBoxSTCComplete.Checked = ShareOptions.CentralFileAccess.IsShowSTCComplete;
            checkBoxSTCFail.Checked     = ShareOptions.CentralFileAccess.IsShowSTCFail;
            checkBoxRLComplete.Checked  = ShareOptions.CentralFileAccess.IsShowRLComplete;
            checkBoxRLFail.Checked      = ShareOptions.CentralFileAccess.IsShowRLFail;
            checkBoxOutDate.Checked     = ShareOptions.CentralFileAccess.IsShowOutDate;

            // Editing Requests
            checkBoxGetRequest.Checked  = ShareOptions.EditingRequests.IsShowGetRequest;
            checkBoxGrantDeny.Checked   = ShareOptions.EditingRequests.IsShowGrantDeny;

            // Notifications
            checkBoxGetNotification.Checked = ShareOptions.Notifications.IsShowGetNotification;
            checkBoxResolved.Checked        = ShareOptions.Notifications.IsShowResolved;

            // The Cancel button also carries DialogResult.Cancel, and as the form's CancelButton,
            // pressing Esc runs this same handler.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// close form
        /// </summary>
        private void OptionsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // change options -> check OK or Cancel when exit
            if (ShareOptions.General.IsOnTop                    != checkBoxOnTop.Checked 
             || ShareOptions.General.IsStay                     != radioButtonSUC.Checked 
             || ShareOptions.General.IsDisappear                != radioButtonDisappear.Checked 
             || (radioButtonDisappear.Checked && ShareOptions.General.Second != (int)numericUpDownSecond.Value)
             || ShareOptions.CentralFileAccess.IsShowSTCComplete != checkBoxSTCComplete.Checked 
             || ShareOptions.CentralFileAccess.IsShowSTCFail     != checkBoxSTCFail.Checked 
             || ShareOptions.CentralFileAccess.IsShowRLComplete  != checkBoxRLComplete.Checked 
             || ShareOptions.CentralFileAccess.IsShowRLFail      != checkBoxRLFail.Checked 
             || ShareOptions.CentralFileAccess.IsShowOutDate     != checkBoxOutDate.Checked 
             || ShareOptions.EditingRequests.IsShowGetRequest    != checkBoxGetRequest.Checked 
             || ShareOptions.EditingRequests.IsShowGrantDeny     != checkBoxGrantDeny.Checked 
             || ShareOptions.Notifications.IsShowGetNotification != checkBoxGetNotification.Checked 
             || ShareOptions.Notifications.IsShowResolved        != checkBoxResolved.Checked)
            {
                // Reached only when a control differs from ShareOptions. Second counts only while
                // Disappear is checked: with Stay selected, changing 7 to 10 raises no prompt, and
                // the edit is then dropped on No or on a close without saving.
                string str = Resources.OptionDlgMessage;
                string caption = string.Format(Resources.WSMForRevitCaption, "2027");
                MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel;
                // Button1 (Yes) is the default. Yes saves, No closes without saving, and Cancel
                // aborts the close.
                DialogResult messageResult = MessageBox.Show(this, str, caption, buttons, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                if (DialogResult.Yes == messageResult)
                {
                    // Saving here does not set DialogResult to OK.
                    SaveOptionSetting();
                }
                if (DialogResult.Cancel == messageResult)
                {
                    // Keeps the dialog open with the edits still in the controls.
                    e.Cancel = true;
                }
            }
        }

        private void OptionsDlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Maps the selected tab to a help topic, in the order the tabs are added in
            // InitializeComponent. Any other index, such as -1 for no selection, falls back to the
            // General topic.
            switch(this.tabControlOptions.SelectedIndex)
            {
                case 0:
                    ContextHelp.ShowContextualHelp("HID_WSM_OPTIONS_GENERAL");
                    break;
                case 1:
                    ContextHelp.ShowContextualHelp("HID_WSM_OPTIONS_CFA");
                    break;
                case 2:
                    ContextHelp.ShowContextualHelp("HID_WSM_EDITING_REQUESTS");
                    break;
                case 3:
                    ContextHelp.ShowContextualHelp("HID_WSM_NOTIFICATIONS");
                    break;
                default:
                    ContextHelp.ShowContextualHelp("HID_WSM_OPTIONS_GENERAL");
                    break;
            }
        }

        /// <summary>
        /// Disposes the designer container when one was created, then the form and its child
        /// controls through the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Init form layout
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new(typeof(OptionsDlg));
            this.tabControlOptions = new TabControl();
            this.tabPageGeneral    = new TabPage();
            this.groupBoxDA        = new GroupBox();
            this.labelSecond       = new Label();
            this.numericUpDownSecond = new NumericUpDown();
            this.radioButtonDisappear = new RadioButton();
            this.radioButtonSUC       = new RadioButton();
            this.groupBoxWM    = new GroupBox();
            this.checkBoxOnTop = new CheckBox();
            this.tabPageCFA    = new TabPage();
            this.checkBoxOutDate        = new CheckBox();
            this.checkBoxRLFail         = new CheckBox();
            this.checkBoxRLComplete     = new CheckBox();
            this.checkBoxSTCFail        = new CheckBox();
            this.checkBoxSTCComplete    = new CheckBox();
            this.labelCFA               = new Label();
            this.tabPageRequests        = new TabPage();
            this.checkBoxGrantDeny      = new CheckBox();
            this.checkBoxGetRequest     = new CheckBox();
            this.labelRequests          = new Label();
            this.tabPageNotifications       = new TabPage();
            this.checkBoxResolved           = new CheckBox();
            this.checkBoxGetNotification    = new CheckBox();
            this.labelNotifications         = new Label();
            this.buttonOK     = new Button();
            this.buttonCancel = new Button();
            this.tabControlOptions.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.groupBoxDA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecond)).BeginInit();
            this.groupBoxWM.SuspendLayout();
            this.tabPageCFA.SuspendLayout();
            this.tabPageRequests.SuspendLayout();
            this.tabPageNotifications.SuspendLayout();
            SuspendLayout();
            resources.ApplyResources(this.tabControlOptions, "tabControlOptions");
            this.tabControlOptions.Controls.Add(this.tabPageGeneral);
            this.tabControlOptions.Controls.Add(this.tabPageCFA);
            this.tabControlOptions.Controls.Add(this.tabPageRequests);
            this.tabControlOptions.Controls.Add(this.tabPageNotifications);
            this.tabControlOptions.Name = "tabControlOptions";
            this.tabControlOptions.SelectedIndex = 0;
            this.tabPageGeneral.BackColor = Color.White;
            this.tabPageGeneral.Controls.Add(this.groupBoxDA);
            this.tabPageGeneral.Controls.Add(this.groupBoxWM);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            resources.ApplyResources(this.groupBoxDA, "groupBoxDA");
            this.groupBoxDA.Controls.Add(this.labelSecond);
            this.groupBoxDA.Controls.Add(this.numericUpDownSecond);
            this.groupBoxDA.Controls.Add(this.radioButtonDisappear);
            this.groupBoxDA.Controls.Add(this.radioButtonSUC);
            this.groupBoxDA.Name = "groupBoxDA";
            this.groupBoxDA.TabStop = false;
            resources.ApplyResources(this.labelSecond, "labelSecond");
            this.labelSecond.Name = "labelSecond";
            resources.ApplyResources(this.numericUpDownSecond, "numericUpDownSecond");
            this.numericUpDownSecond.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numericUpDownSecond.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownSecond.Name = "numericUpDownSecond";
            this.numericUpDownSecond.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            resources.ApplyResources(this.radioButtonDisappear, "radioButtonDisappear");
            this.radioButtonDisappear.Name = "radioButtonDisappear";
            this.radioButtonDisappear.UseVisualStyleBackColor = true;
            this.radioButtonDisappear.CheckedChanged += new System.EventHandler(this.RadioButtonDisappear_CheckedChanged);
            resources.ApplyResources(this.radioButtonSUC, "radioButtonSUC");
            this.radioButtonSUC.Checked = true;
            this.radioButtonSUC.Name = "radioButtonSUC";
            this.radioButtonSUC.TabStop = true;
            this.radioButtonSUC.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.groupBoxWM, "groupBoxWM");
            this.groupBoxWM.Controls.Add(this.checkBoxOnTop);
            this.groupBoxWM.Name = "groupBoxWM";
            this.groupBoxWM.TabStop = false;
            resources.ApplyResources(this.checkBoxOnTop, "checkBoxOnTop");
            this.checkBoxOnTop.Checked = true;
            this.checkBoxOnTop.CheckState = CheckState.Checked;
            this.checkBoxOnTop.Name = "checkBoxOnTop";
            this.checkBoxOnTop.UseVisualStyleBackColor = true;
            this.tabPageCFA.BackColor = Color.White;
            this.tabPageCFA.Controls.Add(this.checkBoxOutDate);
            this.tabPageCFA.Controls.Add(this.checkBoxRLFail);
            this.tabPageCFA.Controls.Add(this.checkBoxRLComplete);
            this.tabPageCFA.Controls.Add(this.checkBoxSTCFail);
            this.tabPageCFA.Controls.Add(this.checkBoxSTCComplete);
            this.tabPageCFA.Controls.Add(this.labelCFA);
            resources.ApplyResources(this.tabPageCFA, "tabPageCFA");
            this.tabPageCFA.Name = "tabPageCFA";
            resources.ApplyResources(this.checkBoxOutDate, "checkBoxOutDate");
            this.checkBoxOutDate.Name = "checkBoxOutDate";
            this.checkBoxOutDate.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxRLFail, "checkBoxRLFail");
            this.checkBoxRLFail.Name = "checkBoxRLFail";
            this.checkBoxRLFail.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxRLComplete, "checkBoxRLComplete");
            this.checkBoxRLComplete.Name = "checkBoxRLComplete";
            this.checkBoxRLComplete.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxSTCFail, "checkBoxSTCFail");
            this.checkBoxSTCFail.Name = "checkBoxSTCFail";
            this.checkBoxSTCFail.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxSTCComplete, "checkBoxSTCComplete");
            this.checkBoxSTCComplete.Checked = true;
            this.checkBoxSTCComplete.CheckState = CheckState.Checked;
            this.checkBoxSTCComplete.Name = "checkBoxSTCComplete";
            this.checkBoxSTCComplete.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.labelCFA, "labelCFA");
            this.labelCFA.Name = "labelCFA";
            this.tabPageRequests.BackColor = Color.White;
            this.tabPageRequests.Controls.Add(this.checkBoxGrantDeny);
            this.tabPageRequests.Controls.Add(this.checkBoxGetRequest);
            this.tabPageRequests.Controls.Add(this.labelRequests);
            resources.ApplyResources(this.tabPageRequests, "tabPageRequests");
            this.tabPageRequests.Name = "tabPageRequests";
            resources.ApplyResources(this.checkBoxGrantDeny, "checkBoxGrantDeny");
            this.checkBoxGrantDeny.Checked = true;
            this.checkBoxGrantDeny.CheckState = CheckState.Checked;
            this.checkBoxGrantDeny.Name = "checkBoxGrantDeny";
            this.checkBoxGrantDeny.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxGetRequest, "checkBoxGetRequest");
            this.checkBoxGetRequest.Checked = true;
            this.checkBoxGetRequest.CheckState = CheckState.Checked;
            this.checkBoxGetRequest.Name = "checkBoxGetRequest";
            this.checkBoxGetRequest.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.labelRequests, "labelRequests");
            this.labelRequests.Name = "labelRequests";
            this.tabPageNotifications.BackColor = Color.White;
            this.tabPageNotifications.Controls.Add(this.checkBoxResolved);
            this.tabPageNotifications.Controls.Add(this.checkBoxGetNotification);
            this.tabPageNotifications.Controls.Add(this.labelNotifications);
            resources.ApplyResources(this.tabPageNotifications, "tabPageNotifications");
            this.tabPageNotifications.Name = "tabPageNotifications";
            resources.ApplyResources(this.checkBoxResolved, "checkBoxResolved");
            this.checkBoxResolved.Name = "checkBoxResolved";
            this.checkBoxResolved.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxGetNotification, "checkBoxGetNotification");
            this.checkBoxGetNotification.Checked = true;
            this.checkBoxGetNotification.CheckState = CheckState.Checked;
            this.checkBoxGetNotification.Name = "checkBoxGetNotification";
            this.checkBoxGetNotification.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.labelNotifications, "labelNotifications");
            this.labelNotifications.Name = "labelNotifications";
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.ControlLightLight;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabControlOptions);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.OptionsDlg_FormClosing);
            this.HelpRequested += new HelpEventHandler(this.OptionsDlg_HelpRequested);
            this.tabControlOptions.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.groupBoxDA.ResumeLayout(false);
            this.groupBoxDA.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecond)).EndInit();
            this.groupBoxWM.ResumeLayout(false);
            this.tabPageCFA.ResumeLayout(false);
            this.tabPageCFA.PerformLayout();
            this.tabPageRequests.ResumeLayout(false);
            this.tabPageRequests.PerformLayout();
            this.tabPageNotifications.ResumeLayout(false);
            this.tabPageNotifications.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
