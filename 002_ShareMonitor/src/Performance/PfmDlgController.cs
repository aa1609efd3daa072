/*
 * Manages a pair of performance windows, a full form and a thin form, that show one panel owned by
 * the full form, and swaps between them as focus changes. Execute builds both forms on first use
 * and shows the full one; later calls bring the full form back. When the full form loses focus it
 * gives way to the thin form, which is placed so the shared panel keeps its screen position, and
 * activating the thin form switches back. m_formStatus tracks the visible form; closing either
 * form closes the other and resets the status to None, so the next Execute builds a fresh pair.
 */
using System;
using System.Drawing;

using ShareMonitor.UI;
using ShareMonitor.Data;

namespace ShareMonitor.Performance
{
    public class PfmDlgController
    {
        private SystemPerformDlg m_fullModeFrm;
        private SystemPerformBGDlg m_thinModeFrm;
        /// <summary>
        /// Offset added to the full form's location to place the thin form, or subtracted to go
        /// back; computed once when the forms are created.
        /// </summary>
        private Size m_2FrmsLocationDistance;

        private enum PfmFormStatus 
        { 
            None,
            FullMode,
            ThinMode
        }

        private PfmFormStatus m_formStatus = PfmFormStatus.None;
        /// <summary>
        /// Set for the duration of SwitchForms so that window events raised while forms are shown
        /// or hidden cannot start a nested switch.
        /// </summary>
        private bool m_isSwitching = false;
        private PfmDlgSettings m_settings = new PfmDlgSettings(false);

        public static Point UnseenLocation;
        private static Point m_farPoint = new Point(10000, 10000);

        /// <summary>
        /// Set while one form closes the other, so the second form's Closed handler does not try to
        /// close the first again.
        /// </summary>
        private bool m_isClosing = false;

        public void Execute()
        {
            if (PfmFormStatus.None == this.m_formStatus)
            {
                // Opacity comes from the transparency percentage: Transparency 30 gives (100 - 30)
                // / 100.0 = 0.7.
                m_settings = new PfmDlgSettings(ShareOptions.General.IsPerformanceOnTop, (100 - ShareOptions.General.Transparency) / 100.0);

                this.m_fullModeFrm = new SystemPerformDlg(Monitor.Performance);
                this.m_fullModeFrm.Settings = m_settings;
                // The thin form receives the full form's SharedPanel and settings, and the
                // distance calculation that follows reads both forms, so both must exist first.
                this.m_thinModeFrm = new SystemPerformBGDlg(m_fullModeFrm.SharedPanel, m_fullModeFrm.Settings);

                //Calc Two forms' distance
                this.GetTwoFrmsLocationDistance();

                this.m_fullModeFrm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FullFrm_Closed);
                this.m_thinModeFrm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ThinFrm_Closed);

                this.m_fullModeFrm.Deactivate += new EventHandler(this.SwitchtoThinFrm);
                this.m_thinModeFrm.SpecialActivated += new EventHandler(this.SwitchtoFullFrm);

                this.m_fullModeFrm.ShowDialogFlickerFree();
                this.m_formStatus = PfmFormStatus.FullMode;

                // Subscribed only after the first show; SwitchtoFullFrm acts only in ThinMode, so
                // activations while the full form is visible do nothing.
                this.m_fullModeFrm.Activated += new EventHandler(SwitchtoFullFrm);
            }
            else
            {
                if (PfmFormStatus.ThinMode == this.m_formStatus)
                {
                    // From thin mode, the full form is restored at the position derived from the
                    // thin form's location.
                    this.SwitchForms(this.m_thinModeFrm, this.m_fullModeFrm, false);
                }
                else if (PfmFormStatus.FullMode == this.m_formStatus)
                {
                    // A TopMost full form is left as it is; otherwise it is activated to bring it
                    // forward.
                    if (!this.m_fullModeFrm.TopMost)
                    {
                        this.m_fullModeFrm.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// When the working area's far corner lies beyond (10000, 10000) on either axis it is
        /// doubled; otherwise the far point itself is used.
        /// </summary>
        static PfmDlgController()
        {
            UnseenLocation = new Point();
            // The working area is taken from the screen that contains the origin point.
            Rectangle workingArea = System.Windows.Forms.Screen.GetWorkingArea(UnseenLocation);
            // Example: a working area ending at 1920 by 1040 is below (10000, 10000) on both axes,
            // giving (10000, 10000); a right edge of 12000 with bottom 1040 would give (24000,
            // 2080).
            UnseenLocation = new Point(workingArea.Right, workingArea.Bottom);

            if (UnseenLocation.X > m_farPoint.X || UnseenLocation.Y > m_farPoint.Y)
            {
                UnseenLocation = new Point(UnseenLocation.X * 2, UnseenLocation.Y * 2);
            }
            else
            {
                UnseenLocation = m_farPoint;
            }
        }

        void FullFrm_Closed(object sender, EventArgs e)
        {
            // Settings are copied before any early return, so the full form's latest settings are
            // kept whichever path follows.
            this.m_settings = this.m_fullModeFrm.Settings;

            if (this.m_thinModeFrm.IsDisposed)
            {
                return;
            }

            if (!this.m_isClosing)
            {
                this.m_isClosing = true;
                this.m_thinModeFrm.Close();
                this.m_formStatus = PfmFormStatus.None;
                this.m_isClosing = false;
            }
        }

        void ThinFrm_Closed(object sender, EventArgs e)
        {
            if (this.m_fullModeFrm.IsDisposed)
            {
                return;
            }

            if (!this.m_isClosing)
            {
                this.m_isClosing = true;
                this.m_fullModeFrm.Close();
                this.m_formStatus = PfmFormStatus.None;
                this.m_isClosing = false;
            }

        }

        void SwitchtoThinFrm(object sender, EventArgs e)
        {
            // EnableModeShift on the full form can veto the switch to thin mode.
            if (PfmFormStatus.FullMode == this.m_formStatus && this.m_fullModeFrm.EnableModeShift)
            {
                this.SwitchForms(this.m_fullModeFrm, this.m_thinModeFrm, true);
                this.m_formStatus = PfmFormStatus.ThinMode;
            }
        }

        void SwitchtoFullFrm(object sender, EventArgs e)
        {
            if (PfmFormStatus.ThinMode == this.m_formStatus)
            {
                this.SwitchForms(this.m_thinModeFrm, this.m_fullModeFrm, false);
                this.m_formStatus = PfmFormStatus.FullMode;
            }
        }

        /// <summary>
        /// Synchronized locks on this instance; the lock is reentrant on one thread, so
        /// m_isSwitching is what stops a nested call raised by window events inside the switch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void SwitchForms(SystemPerformBaseDlg frm2Hide, SystemPerformBaseDlg frm2Show, bool toThinMode)
        {
            if (this.m_isSwitching)
            {
                return;
            }

            if (frm2Hide.IsDisposed || frm2Show.IsDisposed)
            {
                return;
            }

            this.m_isSwitching = true;

            Point point;

            if (toThinMode)
            {
                // Adding the offset puts the shared panel at the same screen point in the thin
                // form; the reverse switch subtracts it.
                point = frm2Hide.Location + m_2FrmsLocationDistance;
            }
            else
            {
                point = frm2Hide.Location - m_2FrmsLocationDistance;
            }

            // Settings travel with the switch so changes made in one form carry over to the other.
            frm2Show.Settings = frm2Hide.Settings;
            frm2Show.PrepareShow();

            // The panel belongs to the full form, so its mode is set on that form whichever way
            // the switch goes.
            this.m_fullModeFrm.SwitchPanelMode(!toThinMode);

            frm2Show.ShowDialogFlickerFree(point);
            frm2Hide.HideDialogFlickerFree();

            if (!toThinMode)
            {
                // Only the full form is activated here; the thin form is shown without being given
                // focus.
                frm2Show.Activate();
            }

            frm2Show.Invalidate(true);

            this.m_isSwitching = false;
        }

        private void GetTwoFrmsLocationDistance()
        {
            Point panelLocation = this.m_fullModeFrm.PointToScreen(this.m_fullModeFrm.SharedPanel.Location);
            Size panelSizeLocation = new Size(panelLocation);

            Size thinSizeLocation = new Size(this.m_fullModeFrm.Location);
            Size panelSzieInThinFrmLocation = new Size(this.m_thinModeFrm.PanelLocation);

            // Chosen so that thin-form location plus its PanelLocation equals the panel's screen
            // point: full form at (100,100), panel at screen (110,150) and thin PanelLocation
            // (5,5) give (5,45), so the thin form goes to (105,145).
            this.m_2FrmsLocationDistance = panelSizeLocation - thinSizeLocation - panelSzieInThinFrmLocation;
        }
    }
}
