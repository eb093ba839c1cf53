/*
 * Shows forms as modal dialogs over a parent form, passes window position, size and state between
 * the two, and keeps Startup.ActiveForm pointing at the form in front. It also runs two idle
 * timers. The lock timer calls LockFormV2.LockApp on the active form after a quiet period. The
 * form idle timer calls GoBackReached on the active form while the connection manager reports
 * Connected. ResetIdleTime records the last activity and restarts both timers through Invoke on
 * the active form. SetDimensionForm stores a scale that turns 96-based pixel sizes into the form's
 * actual sizes.
 */
using System;

using SurveyToGo.Pocket;
using SurveyToGo.Pocket.FormsV2;

namespace SurveyToGo.Pocket {
    public class DlgUtil {
        private static System.Windows.Forms.Timer sTimer;
        private static System.Windows.Forms.Timer sFormIdleTimer;
        /// <summary>
        /// Tracks whether the lock timer is running; it is changed only in DoStartIdleTime and
        /// DoStopIdleTime, and StartIdleTime and StopIdleTime read it so they Invoke only when the
        /// state would change.
        /// </summary>
        private static bool sTimerEnabled = false;
        /// <summary>
        /// Moment of the last ResetIdleTime call, read by IdleSeconds.
        /// </summary>
        private static System.DateTime sLastIdle;
        /// <summary>
        /// Copied from a form by SetDimensionForm; until then it is zero, so GetFactorX and
        /// GetFactorY return 0.
        /// </summary>
        private static System.Drawing.SizeF sScaleDim;
        private static System.Drawing.Size sSmallIconSize;

        public static System.Windows.Forms.DialogResult DoModal(ISTGForm inShower,ISTGForm inToShow) {
            //show the modal as being centered /sized in reference to the parent form.
            return DoModal(inShower,inToShow,true,true);
        }

        /// <summary>
        /// Always hides the parent while the dialog is open.
        /// </summary>
        public static System.Windows.Forms.DialogResult DoModal(ISTGForm inShower, ISTGForm inToShow, bool inToInheritShowerDimensions) {
            return DoModal(inShower,inToShow,true,inToInheritShowerDimensions);
        }

        /// <summary>
        /// ActiveForm is set to the dialog before it opens, so the idle timers act on the dialog
        /// while it is up, and it is handed back to inShower afterwards, which may be null.
        /// </summary>
        public static System.Windows.Forms.DialogResult DoModal(ISTGForm inShower, ISTGForm inToShow, bool inHideParent,bool inToInheritShowerDimensions) {
            Startup.ActiveForm = inToShow;
            System.Windows.Forms.Form owner = null;

            if (inShower != null ) {
                // A BaseForm hides its parent itself through HideParent, while any other form has
                // its shower hidden here and shown again after ShowDialog returns.
                if (inHideParent) {
                    //Check if its a inheriting from Form or BaseForm
                    if (inToShow is BaseForm) {
                        //Cast inToShow as a BaseForm
                        ((BaseForm)inToShow).HideParent = true;
                    } else {
                        inShower.Form.Visible = false;
                    }
                }

                owner = inShower.Form;

                if (inToInheritShowerDimensions) {
                    // Location and Size are copied only from a non-maximized form, because a
                    // maximized form's bounds are not its normal bounds; WindowState is copied in
                    // every case.
                    if (inShower.Form.WindowState != System.Windows.Forms.FormWindowState.Maximized) {
                        inToShow.Form.Location = inShower.Form.Location;
                        inToShow.Form.Size = inShower.Form.Size;
                    }

                    inToShow.Form.WindowState = inShower.Form.WindowState;
                }
            }

            // a window shown again (the survey list after a logout) starts without its last result, as ShowDialog does on Windows (Mono keeps it)
            inToShow.Form.DialogResult = System.Windows.Forms.DialogResult.None;
            // Blocks until the dialog closes; with no shower the owner stays null.
            System.Windows.Forms.DialogResult result = inToShow.Form.ShowDialog(owner);

            if (inShower != null) {
                if (inHideParent) {
                    inShower.Form.Visible = true;
                }

                // The same copy in reverse, so the parent comes back where the dialog was left.
                if (inToInheritShowerDimensions) {
                    if(inToShow.Form.WindowState != System.Windows.Forms.FormWindowState.Maximized) {
                        inShower.Form.Location = inToShow.Form.Location;
                        inShower.Form.Size = inToShow.Form.Size;
                    }

                    inShower.Form.WindowState = inToShow.Form.WindowState;
                }
            }

            Startup.ActiveForm = inShower;

            return result;
        }//end DoModal

        /// <summary>
        /// Passing -1 leaves the lock timer unset; otherwise the timer is created but stays
        /// disabled until StartIdleTime enables it.
        /// </summary>
        public static void SetIdleTimer(int inMS) {
            if (inMS != -1) {
                sTimer = new System.Windows.Forms.Timer();
                sTimer.Tick += new System.EventHandler(sTimer_Tick);

                sTimer.Interval = inMS;
            }
        }

        /// <summary>
        /// Any earlier form idle timer is stopped and disposed first; a value of zero or less
        /// leaves none, and a new one starts at once.
        /// </summary>
        public static void SetFormIdleTimer(int inMS) {
            if (sFormIdleTimer != null) {
                sFormIdleTimer.Enabled = false;
                sFormIdleTimer.Dispose();

                sFormIdleTimer = null;
            }

            if (inMS > 0) {
                sFormIdleTimer = new System.Windows.Forms.Timer();
                sFormIdleTimer.Interval = inMS;
                sFormIdleTimer.Tick += new EventHandler(sFormIdleTimer_Tick);

                sFormIdleTimer.Enabled = true;
            }
        }

        /// <summary>
        /// The lock timer is stopped before LockApp and started again after it returns, so it
        /// cannot tick again during the call.
        /// </summary>
        private static void sTimer_Tick(object sender, System.EventArgs e) {
            StopIdleTime();
            try {
                LockFormV2.LockApp(Startup.ActiveForm.Form);
            } catch {

            }
            StartIdleTime();
        }

        private static void sFormIdleTimer_Tick(object sender, System.EventArgs e) {
            try {
                if (ConnectionMgr.Manager.ConnectionState == eConnectionState.Connected) {
                    Startup.ActiveForm.GoBackReached();
                }
            } catch { }
        }

        public static int IdleSeconds {
            get {
                int idleSeconds = -1;
                try {
                    // Whole seconds since the last reset, truncated, so 90.7 seconds gives 90; the
                    // value stays -1 if the calculation throws.
                    idleSeconds = (int)(System.DateTime.Now - sLastIdle).TotalSeconds;
                }
                catch {}
                
                return idleSeconds;
            }
        }

        public static void ResetIdleTime() {
            try {
                sLastIdle = System.DateTime.Now;
            }
            catch{}

            // Invoke runs the restart on the thread that owns the active form and waits for it;
            // nothing is restarted when there is no active form.
            if (sTimer != null && sTimerEnabled && Startup.ActiveForm != null && Startup.ActiveForm.Form != null) {
                Startup.ActiveForm.Form.Invoke(new EventHandler(DoResetTimer));
            }

            if (sFormIdleTimer != null && Startup.ActiveForm != null && Startup.ActiveForm.Form != null) {
                Startup.ActiveForm.Form.Invoke(new EventHandler(DoResetFormTimer));
            }
        }

        private static void DoResetFormTimer(object sender, System.EventArgs args) {
            // Turning Enabled off and then on restarts the countdown from the full interval.
            sFormIdleTimer.Enabled = false;
            sFormIdleTimer.Enabled = true;
        }

        private static void DoResetTimer(object sender,System.EventArgs args) {
            sTimer.Enabled = false;
            sTimer.Enabled = true;
        }

        private static void DoStartIdleTime(object sender,System.EventArgs args) {
            sTimerEnabled = true;
            sTimer.Enabled = true;
        }

        private static void DoStopIdleTime(object sender,System.EventArgs args) {
            sTimerEnabled = false;
            sTimer.Enabled = false;
        }

        public static void StartIdleTime() {
            // The sTimerEnabled check makes repeated calls do nothing once the timer is running.
            if (sTimer != null && !sTimerEnabled && Startup.ActiveForm != null && Startup.ActiveForm.Form != null) {
                Startup.ActiveForm.Form.Invoke(new EventHandler(DoStartIdleTime));
            }
        }

        public static void StopIdleTime() {
            if (sTimer != null && sTimerEnabled && Startup.ActiveForm != null && Startup.ActiveForm.Form != null) {
                Startup.ActiveForm.Form.Invoke(new EventHandler(DoStopIdleTime));
            }
        }


        public static void BringToFront(ISTGForm inForm) {
        }


        public static void SetDimensionForm(System.Windows.Forms.Form inForm) {
            sScaleDim = inForm.AutoScaleDimensions;
            // A 16 pixel icon is scaled by the form's ratio, so AutoScaleDimensions of 192 by 192
            // gives a size of 32 by 32.
            sSmallIconSize = new System.Drawing.Size(GetFactorX(16),GetFactorY(16));
        }

        public static System.Drawing.Size SmallIconSize {
            get{ return sSmallIconSize;}
        }

        public static int GetFactorY(int inY) {
            // Height over 96 times inY, truncated, so a height of 120 with inY 16 gives 1.25 times
            // 16, which is 20.
            return (int)((sScaleDim.Height/96F) * inY);
        }

        public static int GetFactorX(int inX) {
            return (int)((sScaleDim.Width / 96F) * inX); 
        }

        private delegate void UpdateLabelDelegate(System.Windows.Forms.Control control, System.Windows.Forms.Label label, string text);
        public static void UpdateLabel(System.Windows.Forms.Control inControl, System.Windows.Forms.Label inLabel, string inText) {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (inLabel.InvokeRequired) {
                // Calls itself again through Invoke on inControl's thread; that second call finds
                // no invoke required and sets the text.
                UpdateLabelDelegate d = new UpdateLabelDelegate(UpdateLabel);
                inControl.Invoke(d, new object[] { inControl, inLabel, inText });
                return;
            } else {
                inLabel.Text = inText;
            }
        }
    }
}
