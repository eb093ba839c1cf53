using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.ControlsV2;

namespace SurveyToGo.Pocket.FormsV2
{
    /// <summary>
    /// The frame every client window is built in: a borderless form with the header (title,
    /// user, clock and its own minimize/maximize/close buttons), the body panel the window's
    /// controls go in, and the footer (survey name, keyboard button).
    /// </summary>
    public class BaseForm : Form
    {
        #region Enums
        public enum eFormBorderStyle
        {
            Fixed,
            Sizeable
        }
        #endregion

        #region Members
        protected HeaderPanel pHeader;
        protected BodyPanel pBaseForm;
        protected FooterPanel pFooter;

        private eFormBorderStyle mFormBorderStyle = eFormBorderStyle.Sizeable;
        private bool mHeaderVisible = true;
        private bool mFooterVisible = true;
        private bool mSurveyNameVisible = true;
        private bool mShowKeyboard = true;
        private bool mClockVisible = true;
        private bool mControlBoxVisible = true;
        private bool mMinimizeButtonBox = true;
        private bool mMaximizeButtonBox = true;
        private bool mCloseButtonBox = true;
        private bool mHideParent;
        private bool mParentHidden;
        private FormWindowState mLastWindowState = FormWindowState.Normal;
        private Point mDragStart;
        private bool mDragging;
        private static Process sKeyboardProcess;

        const int WM_NCHITTEST = 0x84;
        const int HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTTOPLEFT = 13, HTTOPRIGHT = 14,
            HTBOTTOM = 15, HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17;
        const int kGripSize = 6;
        #endregion

        #region Constructor
        public BaseForm()
        {
            this.pHeader = new HeaderPanel();
            this.pBaseForm = new BodyPanel();
            this.pFooter = new FooterPanel();
            this.SuspendLayout();

            this.pHeader.Dock = DockStyle.Top;
            this.pHeader.Name = "pHeader";
            this.pHeader.CloseButtonClick += new EventHandler(pHeader_CloseButtonClick);
            this.pHeader.MinimizeButtonClick += new EventHandler(pHeader_MinimizeButtonClick);
            this.pHeader.MaximizeButtonClick += new EventHandler(pHeader_MaximizeButtonClick);
            this.pHeader.ResetButtonClick += new EventHandler(pHeader_ResetButtonClick);
            this.pHeader.DoubleClick += new EventHandler(pHeader_DoubleClick);
            this.pHeader.MouseDown += new MouseEventHandler(pHeader_MouseDown);
            this.pHeader.MouseMove += new MouseEventHandler(pHeader_MouseMove);
            this.pHeader.MouseUp += new MouseEventHandler(pHeader_MouseUp);

            this.pBaseForm.Dock = DockStyle.Fill;
            this.pBaseForm.Name = "pBaseForm";

            this.pFooter.Dock = DockStyle.Bottom;
            this.pFooter.Name = "pFooter";
            this.pFooter.Keyboard_Click += new EventHandler(pFooter_Keyboard_Click);

            this.Controls.Add(this.pBaseForm);
            this.Controls.Add(this.pFooter);
            this.Controls.Add(this.pHeader);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.pHeader.MinimizeButton = GenInfo.SupportMinimize;
            this.pHeader.MaximizeButton = GenInfo.SupportMaximize;
            this.pHeader.ResetButtonVisible = false;
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Fixed: the window keeps its size; Sizeable: its edges can be dragged.
        /// </summary>
        public new eFormBorderStyle FormBorderStyle
        {
            get { return mFormBorderStyle; }
            set { mFormBorderStyle = value; }
        }

        public bool HeaderVisible
        {
            get { return mHeaderVisible; }
            set { mHeaderVisible = pHeader.Visible = value; }
        }

        public bool FooterVisible
        {
            get { return mFooterVisible; }
            set { mFooterVisible = pFooter.Visible = value; }
        }

        public bool SurveyNameVisible
        {
            get { return mSurveyNameVisible; }
            set { mSurveyNameVisible = pFooter.PanelSurveyNameVisible = value; }
        }

        /// <summary>
        /// Whether the footer offers the on-screen keyboard button.
        /// </summary>
        public bool ShowKeyboard
        {
            get { return mShowKeyboard; }
            set { mShowKeyboard = pFooter.ShowKeyboard = value; }
        }

        public bool ClockVisible
        {
            get { return mClockVisible; }
            set { mClockVisible = pHeader.ClockVisible = value; }
        }

        public bool ControlBoxVisible
        {
            get { return mControlBoxVisible; }
            set { mControlBoxVisible = pHeader.ControlBoxVisible = value; }
        }

        public bool MinimizeButtonBox
        {
            get { return mMinimizeButtonBox; }
            set { mMinimizeButtonBox = value; pHeader.MinimizeButton = value && GenInfo.SupportMinimize; }
        }

        public bool MaximizeButtonBox
        {
            get { return mMaximizeButtonBox; }
            set { mMaximizeButtonBox = value; pHeader.MaximizeButton = value && GenInfo.SupportMaximize; }
        }

        public bool CloseButtonBox
        {
            get { return mCloseButtonBox; }
            set { mCloseButtonBox = pHeader.CloseButtonBox = value; }
        }

        /// <summary>
        /// When set, the window hides its owner once shown (DlgUtil shows the owner again when
        /// the dialog is done).
        /// </summary>
        public bool HideParent
        {
            get { return mHideParent; }
            set { mHideParent = value; }
        }
        #endregion

        #region Header settings
        /// <summary>
        /// Sets the header and footer from the survey's PC instance properties.
        /// </summary>
        public void SetHeaderProps(PocketSurvey inSurvey, PCInstanceProp inProps)
        {
            Survey survey = (inSurvey != null) ? inSurvey.Survey : null;
            if (inProps != null)
            {
                ClockVisible = !inProps.GetPCPropsFlag(ePCInstancePropFlags.HideClock, survey);
                ControlBoxVisible = !inProps.GetPCPropsFlag(ePCInstancePropFlags.HideControlBox, survey);
                pHeader.ResetButtonVisible = inProps.GetPCPropsFlag(ePCInstancePropFlags.ShowResetButton, survey);
                pHeader.SetHeaderColor(inProps.Colors.HeaderColor, inProps.Colors.HeaderColorStart, inProps.Colors.HeaderColorEnd);
            }
            if (survey != null)
            {
                pFooter.SetSurveyName(survey.mName);
            }
            SetSurveyourName();
        }

        /// <summary>
        /// Shows the window's title and the logged-in surveyor in the header.
        /// </summary>
        public void SetSurveyourName()
        {
            pHeader.SetWelcomeMessage(this.Text);
            Surveyor surveyor = UILogic.Instance.Surveyor;
            pHeader.SetUserName(surveyor != null ? surveyor.mName : string.Empty);
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Called when the window is shown: pops up the on-screen keyboard when the settings ask
        /// for it.
        /// </summary>
        public virtual void AutoLoadKeyboard()
        {
            if (ShowKeyboard && GenInfo.FinalAutoPopUpKeyboard)
            {
                SetKeyboard(true);
            }
        }

        /// <summary>
        /// The header's reset button: windows that run an interview reset its subject.
        /// </summary>
        public virtual void DoResetSubject(bool inDoNotAsk)
        {
        }

        /// <summary>
        /// Called when the window is maximized, restored or minimized.
        /// </summary>
        protected virtual void OnFormStateChange()
        {
        }

        /// <summary>
        /// A double click on the header: closes the window when it has a close button.
        /// </summary>
        protected virtual void DoExitSequence()
        {
            if (ControlBoxVisible && CloseButtonBox)
            {
                Close();
            }
        }
        #endregion

        #region Keyboard
        /// <summary>
        /// Shows or hides the system's on-screen keyboard.
        /// </summary>
        protected void SetKeyboard(bool inShow)
        {
            try
            {
                if (inShow)
                {
                    if (sKeyboardProcess == null || sKeyboardProcess.HasExited)
                    {
                        sKeyboardProcess = Process.Start("osk.exe");
                    }
                }
                else if (sKeyboardProcess != null)
                {
                    if (!sKeyboardProcess.HasExited)
                    {
                        sKeyboardProcess.CloseMainWindow();
                    }
                    sKeyboardProcess = null;
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("BaseForm::SetKeyboard", ex);
                sKeyboardProcess = null;
            }
        }

        private void pFooter_Keyboard_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            SetKeyboard(sKeyboardProcess == null || sKeyboardProcess.HasExited);
        }
        #endregion

        #region Window handling
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (mHideParent && Owner != null && Owner.Visible)
            {
                Owner.Visible = false;
                mParentHidden = true;
            }
            AutoLoadKeyboard();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (mParentHidden && Owner != null)
            {
                Owner.Visible = true;
                mParentHidden = false;
            }
            base.OnFormClosed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (WindowState != mLastWindowState)
            {
                mLastWindowState = WindowState;
                if (WindowState == FormWindowState.Maximized)
                {
                    pHeader.ShowRestoreButtonGif();
                }
                else
                {
                    pHeader.ShowMaximizeButtonGif();
                }
                OnFormStateChange();
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_NCHITTEST && mFormBorderStyle == eFormBorderStyle.Sizeable && WindowState == FormWindowState.Normal)
            {
                Point p = PointToClient(new Point(unchecked((short)(long)m.LParam), unchecked((short)((long)m.LParam >> 16))));
                bool left = p.X < kGripSize, right = p.X >= ClientSize.Width - kGripSize;
                bool top = p.Y < kGripSize, bottom = p.Y >= ClientSize.Height - kGripSize;
                if (top && left) m.Result = (IntPtr)HTTOPLEFT;
                else if (top && right) m.Result = (IntPtr)HTTOPRIGHT;
                else if (bottom && left) m.Result = (IntPtr)HTBOTTOMLEFT;
                else if (bottom && right) m.Result = (IntPtr)HTBOTTOMRIGHT;
                else if (left) m.Result = (IntPtr)HTLEFT;
                else if (right) m.Result = (IntPtr)HTRIGHT;
                else if (top) m.Result = (IntPtr)HTTOP;
                else if (bottom) m.Result = (IntPtr)HTBOTTOM;
            }
        }

        private void pHeader_CloseButtonClick(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            Close();
        }

        private void pHeader_MinimizeButtonClick(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            WindowState = FormWindowState.Minimized;
        }

        private void pHeader_MaximizeButtonClick(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            WindowState = (WindowState == FormWindowState.Maximized) ? FormWindowState.Normal : FormWindowState.Maximized;
        }

        private void pHeader_ResetButtonClick(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            DoResetSubject(false);
        }

        private void pHeader_DoubleClick(object sender, EventArgs e)
        {
            DoExitSequence();
        }

        // The header is the window's title bar: dragging it moves the window.
        private void pHeader_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && WindowState == FormWindowState.Normal)
            {
                mDragging = true;
                mDragStart = e.Location;
            }
        }

        private void pHeader_MouseMove(object sender, MouseEventArgs e)
        {
            if (mDragging)
            {
                Location = new Point(Location.X + e.X - mDragStart.X, Location.Y + e.Y - mDragStart.Y);
            }
        }

        private void pHeader_MouseUp(object sender, MouseEventArgs e)
        {
            mDragging = false;
        }
        #endregion
    }
}
